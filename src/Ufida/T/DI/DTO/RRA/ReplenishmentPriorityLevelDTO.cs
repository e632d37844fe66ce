using Ufida.T.EAP.Data;

namespace Ufida.T.DI.DTO.RRA
{
    /// <summary>
    /// The rank of a store when stock is handed out for replenishment.
    /// </summary>
    public class ReplenishmentPriorityLevelDTO
    {
        public int ID { get; set; }
        public int StoreID { get; set; }
        public int PriorityLevel { get; set; }
        public DTOStatus Status { get; set; }
    }
}
