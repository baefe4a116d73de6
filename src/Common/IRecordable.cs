/*
 * Contract for types that can turn themselves into a Record.
 */
namespace Ixronex.Common
{
	internal interface IRecordable
	{
		Record ToRecord();
	}
}
