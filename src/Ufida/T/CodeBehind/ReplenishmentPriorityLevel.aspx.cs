/*
 * Backs the replenishment priority page through AjaxPro methods. GetDynamicValues makes sure the
 * generated editable grid exists and returns its paths with localized labels. The other methods
 * pass work to services taken from ServiceFactory: looking up a store's warehouse, listing
 * priority rows, releasing two named mutex locks, and saving edited rows. Save numbers the new and
 * updated rows in the order they arrive, then runs deletes, updates and creates in that order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web;
using System.Web.SessionState;

using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Mutex.Interface;
using Ufida.T.DI.Interface;
using Ufida.T.DI.DTO.RRA;
using Ufida.T.BAP.Base;
using System.Collections;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Data;
using Ufida.T.AA.DTO;
using Ufida.T.EAP.ErrorInfo;

namespace Ufida.T.CodeBehind
{
    using Ufida.T.BAP.Web.PageStaticize;

    /// <summary>
    /// Client script reaches these methods under the "_PriorityLevel" namespace.
    /// </summary>
    [AjaxPro.AjaxNamespace("_PriorityLevel")]
    public class _PriorityLevel
    {
        public _PriorityLevel()
        {
        }


        [AjaxPro.AjaxMethod]
        public object GetDynamicValues()
        {
            Dictionary<string, object> TopStaticizeFileInfo = PageStaticizeHelper.GetEditGridStaticizeFileInfo(
    "ReplenishmentPriorityLevelTable", "RRA_ReplenishmentPriorityLevelTable", new List<string>(), false);
            // Returns null when the helper gives no file info, so the client must handle a null
            // result.
            if (TopStaticizeFileInfo == null || TopStaticizeFileInfo.Count < 1) return null;

            string applicationPath = HttpContext.Current.Request.ApplicationPath == "/" ? HttpContext.Current.Request.ApplicationPath : (HttpContext.Current.Request.ApplicationPath + "/");

            // Convert.ToBoolean accepts a bool or a convertible value such as the string "True",
            // where a direct cast would accept only a boxed bool.
            if (!Convert.ToBoolean(TopStaticizeFileInfo["IsExists"]))
            {
                string url = "~/DR/Distributor/RRA/PageStaticize/PriorityLevelStaticize1.aspx?StaticizeFileName=" + TopStaticizeFileInfo["FileName"];

                PageStaticizeHelper.OpenUrl(url);
            }

            // Labels come from the "DI" resource set by key, so they follow the request's UI
            // culture.
            return new
            {
                RootPath = applicationPath,
                title = ResourceHelper.GetResourceValue("DI", "DI0001049"),
                DistStoreLabelText = ResourceHelper.GetResourceValue("DI", "DI0001025"),
                CdistStoreLabelText = ResourceHelper.GetResourceValue("DI", "DI0001026"),
                HtmlContent = TopStaticizeFileInfo["FilePath"],
                JsContent = TopStaticizeFileInfo["JsFilePath"]
            };
        }


        /// <summary>
        /// Returns null when the service cannot be obtained. Convert.ToString turns a null storeID
        /// into an empty string before the lookup.
        /// </summary>
        [AjaxPro.AjaxMethod]
        public WarehouseDTO GetStoreWarehouseByStore(object storeID)
        {
            IRRAService service = ServiceFactory.getService() as IRRAService;

            WarehouseDTO dto = null;
            if (service != null)
            {
               dto= service.GetStoreWarehouseByStore(Convert.ToString(storeID));
            }
            return dto;
        }

        [AjaxPro.AjaxMethod]
        public IList Select()
        {
            // Passes an empty filter, so the result is whatever the service returns for no filter.
            IReplenishmentPriorityLevelService service = ServiceFactory.getService() as IReplenishmentPriorityLevelService;
            string filter = string.Empty;
            return service.Select(filter);
        }

        [AjaxPro.AjaxMethod]
        public void ClearMutex()
        {
            IMutex mutex = (IMutex)ServiceFactory.getService();
            // Releases the lock for two codes under the same name, one after the other. If the
            // first call throws, the second does not run.
            mutex.ClearMutex("补货优先级", "DI101006");
            mutex.ClearMutex("补货优先级", "SmartReplenish101006");
        }


        /// <summary>
        /// Numbers priorities by the position of each new or updated row among those rows. For
        /// statuses New, Delete, Update, New the levels are 1, none, 2, 3. Rows with any other
        /// status get no number and are not saved. Running deletes first, then updates, then
        /// creates, lets the new numbering be written after rows being removed are gone.
        /// </summary>
        [AjaxPro.AjaxMethod]
        public void Save(List<ReplenishmentPriorityLevelDTO> dtolist)
        {
            List<ReplenishmentPriorityLevelDTO> NewDtoList = new List<ReplenishmentPriorityLevelDTO>();
            List<ReplenishmentPriorityLevelDTO> UpdateDtoList = new List<ReplenishmentPriorityLevelDTO>();
            List<ReplenishmentPriorityLevelDTO> DeleteDtoList = new List<ReplenishmentPriorityLevelDTO>();
            int i = 0;
            dtolist.ForEach(delegate(ReplenishmentPriorityLevelDTO dto)
            {
                if (dto.Status == DTOStatus.New)
                {
                    dto.PriorityLevel = ++i;
                    NewDtoList.Add(dto);
                }

                if (dto.Status == DTOStatus.Update)
                {
                    dto.PriorityLevel = ++i;
                    UpdateDtoList.Add(dto);
                }

                if (dto.Status == DTOStatus.Delete)
                {
                    DeleteDtoList.Add(dto);
                }

            });

            IReplenishmentPriorityLevelService service = ServiceFactory.getService() as IReplenishmentPriorityLevelService;
            try
            {
                service.Delete(DeleteDtoList);
                service.Update(UpdateDtoList);
                service.Create(NewDtoList);
            }
            catch (BusinessException ex)
            {
                throw new Exception(ResourceHelper.GetResourceValue("DI", ex.ErrorCode));
            }

        }

        /// <summary>
        /// Reports the account-level flag from the current business context.
        /// </summary>
        [AjaxPro.AjaxMethod]
        public bool HasSAProcessMerge()
        {
            bool hasSAProcessMerge = BusinessContext.Current.AccountInfo.HasSAProcessMerge;
            return hasSAProcessMerge;

        }



    }
}
