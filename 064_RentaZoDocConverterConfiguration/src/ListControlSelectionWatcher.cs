namespace RentaZo.DocConverterConfiguration
{
}
