// Stand-in for the hidden-strings helper that the shipped parts call. It decodes nothing: a
// hidden string is returned as its number in decimal text, which keeps distinct ids distinct.
namespace RP46sknywlTKWfveRQ
{
	public static class QnftJHN7BIX2q9WyoE
	{
		public static string RrwYCds4Rd(int id)
		{
			return id.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}

namespace D9SRMq8VZ56ADM46Ur
{
	public static class J9WHV0xXXPUUCestLu
	{
		public static void r7LZfXYzhEhqv()
		{
		}
	}
}
