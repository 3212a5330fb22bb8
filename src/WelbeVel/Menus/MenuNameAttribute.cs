using UnityEngine;

namespace WelbeVel.Menus
{
    // Marks an int field as an index into MenuManager's menus.
    public class MenuNameAttribute : PropertyAttribute { }
}
