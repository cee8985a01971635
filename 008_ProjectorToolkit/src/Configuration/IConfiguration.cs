/*
 * Exposes the loaded configuration as read-only properties: elements with names, elements without
 * names, and the bindings that tie elements to trackers.
 */
using System.Collections.Generic;

using ProjectorToolkit.Relations;
using ProjectorToolkit.Elements;
using ProjectorToolkit.Filter;
using ProjectorToolkit.Tracking;

namespace ProjectorToolkit.Configuration
{
	/// <summary>
	/// Represents the configuration file.
	/// </summary>
    public interface IConfiguration
    {
        /// <summary>
        /// Elements looked up by name; the unnamed ones are listed separately below.
        /// </summary>
        IDictionary<string, AbstractElement> NamedElements { get; }
        IEnumerable<AbstractElement> UnnamedElements { get; }
        IEnumerable<TrackerBinding> TrackerBindings { get; }
    }
}
