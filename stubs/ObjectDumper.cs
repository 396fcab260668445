// Stand-in for the ObjectDumper library (namespace ObjectDumperManager), which is not in this
// repository: writes an object's public properties to the debug log.
using System.Collections;
using log4net;

namespace ObjectDumperManager
{
    public static class ObjectDumper
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ObjectDumper));

        /// <summary>
        /// Writes "name.Property = value" for each public property of o, or "name[i] = value" for
        /// each item of a collection; includeNulls false leaves out the properties that are null.
        /// </summary>
        public static void DumpObject(object o, string name, bool includeNulls)
        {
            if (o == null)
            {
                logger.DebugFormat("{0} = null", name);
                return;
            }

            var items = o as IEnumerable;
            if (items != null && !(o is string))
            {
                int i = 0;
                foreach (object item in items)
                    logger.DebugFormat("{0}[{1}] = {2}", name, i++, item);
                return;
            }

            foreach (var property in o.GetType().GetProperties())
            {
                if (property.GetIndexParameters().Length > 0)
                    continue;
                object value = property.GetValue(o, null);
                if (value != null || includeNulls)
                    logger.DebugFormat("{0}.{1} = {2}", name, property.Name, value);
            }
        }
    }
}
