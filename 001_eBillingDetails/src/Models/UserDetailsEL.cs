/*
 * Login result: id 0 means no match, and RoleID 3 leads to the cashier pages.
 */
namespace eBilling_Details.Models
{
    public class UserDetailsEL
    {
        public int id { get; set; }
        public string namedtls { get; set; }
        public int RoleID { get; set; }
        public string Rolename { get; set; }
        public bool IsActive { get; set; }
    }
}
