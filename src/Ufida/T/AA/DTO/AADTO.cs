/*
 * Two plain data holders, an inventory item and a warehouse, each with ID, code and name; the
 * inventory item also carries a specification.
 */
namespace Ufida.T.AA.DTO
{
    public class InventoryDTO
    {
        public int ID { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Specification { get; set; }
    }

    public class WarehouseDTO
    {
        public int ID { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
