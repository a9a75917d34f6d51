/*
 * Declares an empty class with no members, fields or behaviour.
 */
using Android.App;

namespace DormeVel.Droid
{
    class AppCompactActivity
    {
    }
}
