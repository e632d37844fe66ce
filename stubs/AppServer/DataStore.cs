// Stand-in for the databases of the product's application server: the system data and one
// data file per account database, as DataSet XML in the folder named by the appSetting
// AppServerData. The seed files in Seed/ are copied there on first use.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Ufida.T.EAP.DataStruct.Context;

namespace AppServer
{
    internal static class DataStore
    {
        internal const string SYSTEM = "System";

        private static object sync = new object();

        /// <summary>
        /// Tables and columns of each file; a column is a string unless its type follows a colon.
        /// </summary>
        private static Dictionary<string, string> systemTables = new Dictionary<string, string>
        {
            { "Config", "Name,Value" },
            { "Account", "Num,Name,DSName,Version,VersionNum,CompanyAbbre,TenantId,AccountId,AccountType,AccountPath,Status" },
            { "Option", "DSName,Name,Value" },
            { "User", "ID,Name,Password,PersonName,IsAdmin:Boolean,IsAccountManager:Boolean,Rights" },
            { "Language", "Code,Name" },
            { "Backup", "DSName,backDate:DateTime,cAcc_Name,BackName,BackPath,PersonName,BackType:Int32" },
            { "BackupPlan", "AccountNum,Name" },
            { "CompanyClass", "AccountId,AccountNum,AccountName,ClassName" },
            { "MessageSetting", "Type,Xml" },
            { "OperationLog", "Time:DateTime,UserName,Module,MenuCode,Text,Status,MachineName" },
            { "Mutex", "UserID,UserName,AccNum,Url,Code" },
            { "Cache", "Key,Value,Type:Int32" },
            { "SmsAccount", "Channel,UserName,Password,Balance:Int32,ExtCode,HistoryUrl" },
            { "SmsSent", "Channel,UserName,Phone,Body,Time:DateTime" },
            { "UMallCode", "Phone,Code,Token" }
        };

        private static Dictionary<string, string> accountTables = new Dictionary<string, string>
        {
            { "Inventory", "ID:Int32,Code,Name,Specification" },
            { "Member", "ID:Int32,Code,Name,CardCode,MobilePhone,Integral:Decimal,IsUMember:Boolean,Disabled:Boolean,LastClearDate:DateTime" },
            { "AssetProp", "ID:Int32,Code,Name" },
            { "CardStyle", "ID:Int32,Code,Name" },
            { "AssetClass", "ID:Int32,Code,Name,ImageFile,IsDisplay:Int32,AssetPropID:Int32,CardStyleID:Int32" },
            { "Warehouse", "ID:Int32,Code,Name" },
            { "Store", "ID:Int32,Code,Name,WarehouseID:Int32" },
            { "PriorityLevel", "ID:Int32,StoreID:Int32,PriorityLevel:Int32" },
            { "Retail", "ID:Int32,Code,VoucherDate:DateTime,Amount:Decimal" }
        };

        /// <summary>
        /// The data folder, seeded on first use.
        /// </summary>
        internal static string Folder
        {
            get
            {
                string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["AppServerData"]);
                lock (sync)
                {
                    if (!File.Exists(Path.Combine(folder, SYSTEM + ".xml")))
                    {
                        Directory.CreateDirectory(DataFolder(folder));
                        Directory.CreateDirectory(Path.Combine(folder, "Backup"));
                        Assembly assembly = typeof(DataStore).Assembly;
                        foreach (string name in assembly.GetManifestResourceNames().Where(n => n.StartsWith("Seed.")))
                        {
                            string file = name.Substring("Seed.".Length);
                            using (Stream seed = assembly.GetManifestResourceStream(name))
                            using (FileStream target = File.Create(file == SYSTEM + ".xml" ? Path.Combine(folder, file) : Path.Combine(DataFolder(folder), file)))
                            {
                                seed.CopyTo(target);
                            }
                        }
                    }
                }
                return folder;
            }
        }

        /// <summary>
        /// The folder of the account databases.
        /// </summary>
        internal static string DataFolder(string folder)
        {
            return Path.Combine(folder, "Data");
        }

        internal static string DatabaseFile(string dsName)
        {
            return dsName == SYSTEM ? Path.Combine(Folder, SYSTEM + ".xml") : Path.Combine(DataFolder(Folder), dsName + ".xml");
        }

        internal static DataSet Read(string dsName)
        {
            lock (sync)
            {
                return Load(dsName);
            }
        }

        /// <summary>
        /// Loads the database, lets the change run on it and saves it, as one step.
        /// </summary>
        internal static T Update<T>(string dsName, Func<DataSet, T> change)
        {
            lock (sync)
            {
                DataSet data = Load(dsName);
                T result = change(data);
                data.WriteXml(DatabaseFile(dsName));
                return result;
            }
        }

        internal static void Update(string dsName, Action<DataSet> change)
        {
            Update(dsName, data => { change(data); return 0; });
        }

        private static DataSet Load(string dsName)
        {
            string file = DatabaseFile(dsName);
            if (!File.Exists(file))
            {
                throw new FileNotFoundException("数据库不存在：" + dsName);
            }
            DataSet data = new DataSet(dsName == SYSTEM ? SYSTEM : "Account");
            foreach (KeyValuePair<string, string> table in dsName == SYSTEM ? systemTables : accountTables)
            {
                DataTable dataTable = data.Tables.Add(table.Key);
                foreach (string column in table.Value.Split(','))
                {
                    string[] parts = column.Split(':');
                    Type type = parts.Length > 1 ? Type.GetType("System." + parts[1]) : typeof(string);
                    dataTable.Columns.Add(parts[0], type).ColumnMapping = MappingType.Attribute;
                }
            }
            data.ReadXml(file, XmlReadMode.IgnoreSchema);
            return data;
        }

        /// <summary>
        /// The rows matching a filter as the pages write it: "XxxDTO." prefixes dropped, a dotted
        /// column (AssetProp.Code) read as one name (AssetPropCode), an ORDER BY as the sort.
        /// </summary>
        internal static DataRow[] Select(DataTable table, string where)
        {
            string filter = Regex.Replace(where ?? string.Empty, @"\b\w+DTO\.", string.Empty);
            filter = Regex.Replace(filter, @"([A-Za-z_])\.([A-Za-z_])", "$1$2");
            filter = Regex.Replace(filter, @"^\s*and\s+", string.Empty, RegexOptions.IgnoreCase);
            string sort = string.Empty;
            Match order = Regex.Match(filter, @"\border\s+by\b(.*)$", RegexOptions.IgnoreCase);
            if (order.Success)
            {
                sort = order.Groups[1].Value.Trim();
                filter = filter.Substring(0, order.Index);
            }
            return table.Select(filter, sort);
        }

        /// <summary>
        /// The database of the signed-in user's account.
        /// </summary>
        internal static string CurrentDsName
        {
            get
            {
                UserInfo user = CurrentUser;
                if (user == null || string.IsNullOrEmpty(user.DataSource))
                {
                    throw new InvalidOperationException("没有登录账套。");
                }
                return user.DataSource;
            }
        }

        /// <summary>
        /// The user of the session, or the one set for this thread by IVersionUpdate.SetUserInfo.
        /// </summary>
        internal static UserInfo CurrentUser
        {
            get { return TPContext.Current.User as UserInfo ?? ThreadUser; }
        }

        [ThreadStatic]
        internal static UserInfo ThreadUser;

        internal static string Config(string name)
        {
            DataRow row = Read(SYSTEM).Tables["Config"].Select("Name='" + name + "'").FirstOrDefault();
            return row == null ? null : Convert.ToString(row["Value"]);
        }

        /// <summary>
        /// One account number, written "1" or "001".
        /// </summary>
        internal static bool SameNum(object a, object b)
        {
            int x, y;
            return int.TryParse(Convert.ToString(a), out x) && int.TryParse(Convert.ToString(b), out y) ? x == y : Convert.ToString(a) == Convert.ToString(b);
        }

        /// <summary>
        /// Deletes the matching rows; answers how many.
        /// </summary>
        internal static int Delete(DataTable table, Func<DataRow, bool> match)
        {
            List<DataRow> rows = table.Rows.Cast<DataRow>().Where(match).ToList();
            rows.ForEach(row => row.Delete());
            return rows.Count;
        }

        internal static int NextId(DataTable table)
        {
            return table.Rows.Count == 0 ? 1 : table.AsEnumerable().Max(r => r.Field<int>("ID")) + 1;
        }
    }
}
