/*
 * Returns the default Index view for the app's default MVC route.
 */
using Microsoft.AspNetCore.Mvc;

namespace DashboardAspNetCoreApp.Controllers {
    public class HomeController : Controller {
        public IActionResult Index() {
            return View();
        }
    }
}
