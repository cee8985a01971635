/*
 * Turns Wii remotes into elements whose four buttons mirror the physical A, B, 1 and 2 buttons,
 * and lets a remote follow another element's pose. The static All list is built on first access by
 * searching for remotes, then wrapping and connecting each one, and that same list is returned
 * afterwards. Each connected remote's WiimoteChanged event pushes its button states into the
 * matching Button objects.
 */
using System;
using System.Collections.Generic;

using WiimoteLib;
using ProjectorToolkit.Controller;
using ButtonState = ProjectorToolkit.Controller.ButtonState;

namespace ProjectorToolkit.Elements
{
  public class WiiRemoteElement : AbstractElement
  {
    static List<WiiRemoteElement> elements;

    public static List<WiiRemoteElement> All
    {
      get
      {
        // The search runs only once, and remotes attached later are not picked up. If no remote
        // was found, the empty list is cached and returned on later calls too.
        if (elements == null)
        {
          elements = new List<WiiRemoteElement>();

          WiimoteCollection wmc = new WiimoteCollection();
          try
          {
            wmc.FindAllWiimotes();
          }
          catch (Exception) 
          { 
            // no remotes were found
          }
          // index counts from 1, so each of the first four remotes lights a single LED matching
          // its order. A fifth remote or later lights none.
          int index = 0;
          foreach (Wiimote aRemote in wmc)
          {
            index++;
            // The element connects the remote, so the report type and LEDs are written after it.
            elements.Add(new WiiRemoteElement(aRemote));
            aRemote.SetReportType(InputReport.Buttons, true);
            aRemote.SetLEDs(index == 1, index == 2, index == 3, index == 4);
            System.Console.WriteLine("WiiRemote " + index + " found!");
          }
        }
        return elements;
      }
    }

    AbstractElement attachedTo;

    Button buttonA;
    public Button ButtonA { get { return buttonA; } }
    Button buttonB;
    public Button ButtonB { get { return buttonB; } }
    Button button1;
    public Button Button1 { get { return button1; } }
    Button button2;
    public Button Button2 { get { return button2; } }

    /// <summary>
    /// Without a remote the buttons are only pressed by setting their State.
    /// </summary>
    public WiiRemoteElement()
    {
      buttonA = new Button(this);
      buttonB = new Button(this);
      button1 = new Button(this);
      button2 = new Button(this);
    }

    public WiiRemoteElement(Wiimote wiimote) : this()
    {
      wiimote.WiimoteChanged += WiimoteChanged;
      wiimote.Connect();
    }

    private void UpdateButton(Button button, bool newState)
    {
      // The state is written only when it differs. Released with newState true becomes Pressed,
      // and Pressed with false becomes Released, so repeated reports with unchanged buttons set
      // nothing.
      if ((button.State == ButtonState.Released) == newState)
        button.State = (newState ? ButtonState.Pressed : ButtonState.Released);
    }

    private void WiimoteChanged(object sender, WiimoteChangedEventArgs args)
    {
      WiimoteState s = args.WiimoteState;
      UpdateButton(buttonA, s.ButtonState.A);
      UpdateButton(buttonB, s.ButtonState.B);
      UpdateButton(button1, s.ButtonState.One);
      UpdateButton(button2, s.ButtonState.Two);
    }

    // Called to attach this remote to a particular element.
    public void AttachedTo(AbstractElement element)
    {
      // The handler is removed from the previous element first, so only one element drives this
      // remote's pose. Passing null detaches the remote.
      if (attachedTo != null)
        attachedTo.Updated -= AttachedElementUpdated;
      attachedTo = element;
      if (attachedTo != null) attachedTo.Updated += AttachedElementUpdated;
    }

    public void AttachedElementUpdated(AbstractElement element)
    {
      SetPose(element.Position, element.Direction, element.Up);
    }
  }
}
