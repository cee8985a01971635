// Stand-in for WiimoteLib, the driver of the Wii remote, which no package registry serves. No Wii
// remote can be reached here: FindAllWiimotes finds none, and a Wiimote never reports a change.
using System;
using System.Collections.Generic;

namespace WiimoteLib
{
    public enum InputReport { Buttons }

    public struct ButtonState
    {
        public bool A, B, One, Two;
    }

    public class WiimoteState
    {
        public ButtonState ButtonState;
    }

    public class WiimoteChangedEventArgs : EventArgs
    {
        public WiimoteState WiimoteState;
    }

    public class Wiimote
    {
        public event EventHandler<WiimoteChangedEventArgs> WiimoteChanged = delegate { };

        public void Connect() { }
        public void SetReportType(InputReport type, bool continuous) { }
        public void SetLEDs(bool led1, bool led2, bool led3, bool led4) { }
    }

    public class WiimoteCollection : List<Wiimote>
    {
        public void FindAllWiimotes()
        {
            throw new InvalidOperationException("No Wii remote found.");
        }
    }
}
