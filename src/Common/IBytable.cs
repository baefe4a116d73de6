/*
 * Contract for types that can produce their own byte array form.
 */
namespace Ixronex.Common
{
	public interface IBytable
	{
		byte[] ToBytes();
	}
}
