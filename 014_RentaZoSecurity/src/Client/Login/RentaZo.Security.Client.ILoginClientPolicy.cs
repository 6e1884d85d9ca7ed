/*
 * Contract for handing a ClientLoginParam to a login client policy.
 */
namespace RentaZo.Security.Client.Login
{
    public interface ILoginClientPolicy
    {
        void SetClientLoginParam(ClientLoginParam clientLoginParam);
    }
}
