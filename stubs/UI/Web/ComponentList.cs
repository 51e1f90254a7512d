// Stand-in for the suite's platform: the applet's list of components, kept with the applet in the session.
namespace Welririx.UI.Web
{
    using System;
    using System.Collections.Generic;
    using Welririx.Core;

    /// <summary>
    /// Components an applet keeps across requests, by id.
    /// </summary>
    public class ComponentList
    {
        private readonly Dictionary<string, object> m_components = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Adds the component under the id, replacing any component of that id.</summary>
        public Result Add(object component, string id)
        {
            m_components[id] = component;
            return Result.Success;
        }

        /// <summary>The component of that id, or null.</summary>
        public object GetByID(string id)
        {
            object component;
            m_components.TryGetValue(id, out component);
            return component;
        }

        /// <summary>Forgets every component.</summary>
        public void Clear()
        {
            m_components.Clear();
        }
    }
}
