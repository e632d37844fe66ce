// Stand-in for the product's application server: inventory, asset classes, stores and their
// replenishment priorities, and retail records, in the signed-in user's account database.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ufida.T.AA.DTO;
using Ufida.T.AA.FI.DTO;
using Ufida.T.AA.FI.Interface;
using Ufida.T.AA.Interface;
using Ufida.T.DI.DTO.RRA;
using Ufida.T.DI.Interface;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.RE.Interface;

namespace AppServer
{
    public class BusinessServer : IInventoryService, IAssetClassService, IRRAService, IReplenishmentPriorityLevelService, IRetail
    {
        public UFTable FindTable(string where)
        {
            DataTable inventory = DataStore.Read(DataStore.CurrentDsName).Tables["Inventory"];
            DataTable table = inventory.Clone();
            foreach (DataRow row in DataStore.Select(inventory, where))
            {
                table.ImportRow(row);
            }
            return new UFTable { DataTable = table };
        }

        public InventoryDTO FindById(object id)
        {
            DataRow row = DataStore.Read(DataStore.CurrentDsName).Tables["Inventory"].Rows.Cast<DataRow>().FirstOrDefault(r => r["ID"].Equals(Convert.ToInt32(id)));
            return row == null ? null : new InventoryDTO { ID = (int)row["ID"], Code = (string)row["Code"], Name = (string)row["Name"], Specification = row["Specification"] as string };
        }

        /// <summary>
        /// AssetClassDTOs with their property and card style, filtered and sorted as asked.
        /// </summary>
        public IList FindList(string fields, string where)
        {
            DataSet data = DataStore.Read(DataStore.CurrentDsName);
            DataTable classes = data.Tables["AssetClass"].Copy();
            foreach (string column in new[] { "AssetPropCode", "AssetPropName", "CardStyleCode", "CardStyleName" })
            {
                classes.Columns.Add(column);
            }
            foreach (DataRow row in classes.Rows)
            {
                DataRow prop = data.Tables["AssetProp"].Rows.Cast<DataRow>().First(r => r["ID"].Equals(row["AssetPropID"]));
                DataRow style = data.Tables["CardStyle"].Rows.Cast<DataRow>().First(r => r["ID"].Equals(row["CardStyleID"]));
                row["AssetPropCode"] = prop["Code"];
                row["AssetPropName"] = prop["Name"];
                row["CardStyleCode"] = style["Code"];
                row["CardStyleName"] = style["Name"];
            }
            return DataStore.Select(classes, where).Select(r => new AssetClassDTO
            {
                ID = (int)r["ID"],
                Code = (string)r["Code"],
                Name = (string)r["Name"],
                ImageFile = r["ImageFile"] as string,
                AssetProp = new AssetPropDTO { ID = (int)r["AssetPropID"], Code = (string)r["AssetPropCode"], Name = (string)r["AssetPropName"] },
                CardStyle = new CardStyleDTO { ID = (int)r["CardStyleID"], Code = (string)r["CardStyleCode"], Name = (string)r["CardStyleName"] }
            }).ToList();
        }

        /// <summary>
        /// The warehouse a store is supplied from, or null.
        /// </summary>
        public WarehouseDTO GetStoreWarehouseByStore(string storeId)
        {
            DataSet data = DataStore.Read(DataStore.CurrentDsName);
            DataRow store = data.Tables["Store"].Rows.Cast<DataRow>().FirstOrDefault(r => Convert.ToString(r["ID"]) == storeId);
            DataRow warehouse = store == null ? null : data.Tables["Warehouse"].Rows.Cast<DataRow>().FirstOrDefault(r => r["ID"].Equals(store["WarehouseID"]));
            return warehouse == null ? null : new WarehouseDTO { ID = (int)warehouse["ID"], Code = (string)warehouse["Code"], Name = (string)warehouse["Name"] };
        }

        /// <summary>
        /// Priority levels in order of priority.
        /// </summary>
        public IList Select(string filter)
        {
            return DataStore.Select(DataStore.Read(DataStore.CurrentDsName).Tables["PriorityLevel"], filter)
                .Select(r => new ReplenishmentPriorityLevelDTO { ID = (int)r["ID"], StoreID = (int)r["StoreID"], PriorityLevel = (int)r["PriorityLevel"] })
                .OrderBy(d => d.PriorityLevel).ToList();
        }

        public void Delete(List<ReplenishmentPriorityLevelDTO> dtos)
        {
            DataStore.Update(DataStore.CurrentDsName, data => DataStore.Delete(data.Tables["PriorityLevel"], r => dtos.Any(d => r["ID"].Equals(d.ID))));
        }

        public void Update(List<ReplenishmentPriorityLevelDTO> dtos)
        {
            DataStore.Update(DataStore.CurrentDsName, data =>
            {
                foreach (ReplenishmentPriorityLevelDTO dto in dtos)
                {
                    DataRow row = data.Tables["PriorityLevel"].Rows.Cast<DataRow>().First(r => r["ID"].Equals(dto.ID));
                    row["StoreID"] = dto.StoreID;
                    row["PriorityLevel"] = dto.PriorityLevel;
                }
            });
        }

        /// <summary>
        /// A store has one priority level; a second one is refused (DI0001050).
        /// </summary>
        public void Create(List<ReplenishmentPriorityLevelDTO> dtos)
        {
            DataStore.Update(DataStore.CurrentDsName, data =>
            {
                DataTable table = data.Tables["PriorityLevel"];
                foreach (ReplenishmentPriorityLevelDTO dto in dtos)
                {
                    if (table.Rows.Cast<DataRow>().Any(r => r.RowState != DataRowState.Deleted && r["StoreID"].Equals(dto.StoreID)))
                    {
                        throw new BusinessException("DI0001050");
                    }
                    table.Rows.Add(DataStore.NextId(table), dto.StoreID, dto.PriorityLevel);
                }
            });
        }

        public string ClearRetailData(DateTime toDate)
        {
            int count = DataStore.Update(DataStore.CurrentDsName, data => DataStore.Delete(data.Tables["Retail"], r => (DateTime)r["VoucherDate"] < toDate.Date.AddDays(1)));
            return string.Format("已清除{0}及以前的零售数据{1}条。", toDate.ToString("yyyy-MM-dd"), count);
        }
    }
}
