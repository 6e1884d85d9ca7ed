/*
 * Wraps an exception held as a byte array, which may be null.
 */
namespace RentaZo.Server.Api.Desktop.Model.Infrastructure
{
    public record ExceptionDto
    {
        public byte[]? SerializedException { get; set; }
    }
}
