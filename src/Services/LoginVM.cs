namespace TravelApp.Services
{
    /// <summary>
    /// What the sign-in page's entries are bound to.
    /// </summary>
    public class LoginVM
    {
        public string Email { get; set; }
        public string Clave { get; set; }
    }
}
