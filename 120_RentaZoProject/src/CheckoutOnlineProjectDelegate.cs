namespace RentaZo.Project
{
    /// <summary>Checks out the online project that the parameters name.</summary>
    public delegate void CheckoutOnlineProjectDelegate(ServerProjectCheckoutParams checkoutParams);
}
