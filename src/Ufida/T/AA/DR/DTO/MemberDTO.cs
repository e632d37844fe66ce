/*
 * Plain data for one member: its ID, code, name and card code.
 */
namespace Ufida.T.AA.DR.DTO
{
    public class MemberDTO
    {
        public int ID { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string CardCode { get; set; }
    }
}
