using RentaZo.ClientService.Model;
using RentaZo.ClientService.Implementation;

namespace RentaZo.ClientService.Implementation
{
    internal partial class TMService : ITMServiceScripting, ITMService
	{

	}
}
