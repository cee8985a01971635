using ProjectorToolkit.Elements;
using ProjectorToolkit.Network;


namespace ProjectorToolkit.Tracking
{
    public interface ITracker
    {
        /// <summary>
        /// Binds an element to a tracked object as described by the binding.
        /// </summary>
        void Bind(TrackerBinding binding);
        /// <summary>
        /// Binds by the tracked object's name directly, without a TrackerBinding.
        /// </summary>
        void BindToTrackedObject(AbstractElement element, string name);
    }
}
