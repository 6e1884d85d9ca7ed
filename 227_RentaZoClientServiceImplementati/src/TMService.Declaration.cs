// using RentaZo.ClientService.Model; (in no part: the service interfaces are 226's RentaZo.ClientService)
using RentaZo.ClientService;
using RentaZo.ClientService.Implementation;

namespace RentaZo.ClientService.Implementation
{
    internal partial class TMService : ITMServiceScripting, ITMService
	{

	}
}
