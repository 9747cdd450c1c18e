/*
 * Subclasses the Xamarin.Forms Entry without adding any behaviour.
 */
using Xamarin.Forms;

namespace GarbeRo
{
	public class MyEntry : Entry
	{
		public MyEntry() : base()
		{
		}
	}
}
