/*
 * Declares an empty class that holds only a parameterless constructor.
 */
using Android.Content;

namespace DormeVel.Droid{
	public class MainMenuActions{

		public MainMenuActions()
		{
		}
	}
}
