/*
 * Two service contracts: finding a store's warehouse, and selecting, creating, updating and
 * deleting replenishment priority levels in batches.
 */
using System.Collections;
using System.Collections.Generic;
using Ufida.T.AA.DTO;
using Ufida.T.DI.DTO.RRA;

namespace Ufida.T.DI.Interface
{
    /// <summary>
    /// Replenishment (RRA) of stores.
    /// </summary>
    public interface IRRAService
    {
        WarehouseDTO GetStoreWarehouseByStore(string storeId);
    }

    public interface IReplenishmentPriorityLevelService
    {
        /// <summary>
        /// Returns an untyped list for the given filter text.
        /// </summary>
        IList Select(string filter);
        void Delete(List<ReplenishmentPriorityLevelDTO> dtos);
        void Update(List<ReplenishmentPriorityLevelDTO> dtos);
        void Create(List<ReplenishmentPriorityLevelDTO> dtos);
    }
}
