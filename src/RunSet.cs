/*
 * Holds a single flag, pMin, which defaults to false.
 */
namespace AU
{
	public class RunSet
	{
		private bool bMin = false;

		public bool pMin
		{
			set { bMin = value; }
			get { return bMin; }
		}
	}
}
