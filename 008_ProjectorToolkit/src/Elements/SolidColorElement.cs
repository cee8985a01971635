/*
 * Gives a 2D virtual element one flat color. The color is kept in a field, drawn as a diffuse
 * material, and carried in network messages under the "color" field.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using GroupLab.iNetwork;
using ProjectorToolkit.Utilities;

namespace ProjectorToolkit.Elements
{
  public class SolidColorElement : AbstractVirtualElement2D
  {

    private Color color = Colors.Red;
    public Color Color
    {
      get { return color; }
      set 
      {
        // UpdateNotification is called only when the value actually changes, so assigning the same
        // color again does nothing.
        if (!color.Equals(value))
        {
          color = value;
          UpdateNotification();
        }
      }
    }

    public SolidColorElement()
    {
    }

    public SolidColorElement(double width, double height, Color color)
      : base(width, height)
    {
      this.Color = color;
    }

    public SolidColorElement(Point3D position, double width, double height, Color color)
      : base(position, width, height)
    {
      this.Color = color;
    }

    protected override Material Texture()
    {
      return new DiffuseMaterial(new SolidColorBrush(color));
    }

    public override Message ToMessage(string messageName)
    {
      Message message = base.ToMessage(messageName);
      message.Add("color", color);
      return message;
    }

    public override void UpdateElement(Message msg)
    {
      // Unlike the Color setter, reading a message writes the field directly, so no
      // UpdateNotification comes from the color change here.
      color = msg.GetColor("color");
      base.UpdateElement(msg);
    }
  }
}
