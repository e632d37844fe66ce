/*
 * The id and name of a user, as IUserService.GetCurrentUser returns it.
 */
namespace Ufida.T.EAP.Privilege
{
    public class UserDTO
    {
        public string ID { get; set; }
        public string Name { get; set; }
    }
}
