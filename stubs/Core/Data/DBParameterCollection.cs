// Stand-in for the suite's platform: named SQL parameters (@name in the text).
namespace Welririx.Core.Data
{
    using System.Collections.Generic;

    public class DBParameterCollection : List<KeyValuePair<string, object>>
    {
        /// <summary>Adds a value and returns its placeholder, @p0, @p1, ...</summary>
        public string AddValue(object value)
        {
            string name = "p" + Count;
            Add(new KeyValuePair<string, object>(name, value));
            return "@" + name;
        }
    }
}
