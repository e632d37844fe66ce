using Ufida.T.AA.DTO;
using Ufida.T.EAP.Data;

namespace Ufida.T.AA.Interface
{
    public interface IInventoryService
    {
        /// <summary>
        /// Inventory rows of the current account that match the filter.
        /// </summary>
        UFTable FindTable(string where);
        InventoryDTO FindById(object id);
    }
}
