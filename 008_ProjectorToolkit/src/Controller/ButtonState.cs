/*
 * Defines the two states a button can be in: pressed or released.
 */
using ProjectorToolkit.Elements;
using ProjectorToolkit.World;
using System.Windows.Media.Media3D;
using ProjectorToolkit.Relations;

namespace ProjectorToolkit.Controller
{
    public enum ButtonState { Pressed, Released }
}
