// Stand-in for the vendor's key generator (KeyGen.KeyGen), which this program does not ship.
// It issues no key, so every stored product key is refused and the registration reminder
// stays in force.
namespace KeyGen
{
	public class KeyGen
	{
		public static string GenerateKey(int product, string email)
		{
			return null;
		}
	}
}
