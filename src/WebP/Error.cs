/*
 * WebP result codes: success, an invalid header, or a decoding error.
 */
using WebP.Extern;

namespace WebP
{
	public enum Error
	{
		Success = 0, InvalidHeader = 20, DecodingError = 30
	}
}
