#region Using Directives

using System;
using System.Linq;
using System.Reflection;

#endregion

namespace Alvoro.Helpers
{
    public static class ObjectHelper
    {
        #region Public Methods
        /// <summary>
        /// Copies all of the corresponding items from the source to the destination, excluding
        /// fields in the exclusion fields.
        /// </summary>
        /// <param name="source">The object who's fields are to provide the source values.</param>
        /// <param name="destination">The object who's fields are to receive the new values.</param>
        /// <param name="exclusionFields">(Optional) The fields to be excluded in copying.</param>
        public static void CopyProperties(this object source, object destination, string[] exclusionFields = null)
        {
            if (source == null || destination == null)
            {
                throw new Exception("Source or/and Destination Objects are null");
            }

            Type destinationType = destination.GetType();
            Type sourceType = source.GetType();
            PropertyInfo[] propertyInfos = sourceType.GetProperties();

            for (int i = 0; i < propertyInfos.Length; i++)
            {
                if (exclusionFields != null)
                {
                    if (exclusionFields.Contains(propertyInfos[i].Name))
                    {
                        continue;
                    }
                }

                if (!propertyInfos[i].CanRead)
                {
                    continue;
                }

                PropertyInfo p = destinationType.GetProperty(propertyInfos[i].Name);
                if (p == null)
                {
                    continue;
                }

                if (!p.CanWrite)
                {
                    continue;
                }

                if ((p.GetSetMethod(true) != null) && (p.GetSetMethod(true).IsPrivate))
                {
                    continue;
                }

                if ((p.GetSetMethod().Attributes & MethodAttributes.Static) != 0)
                {
                    continue;
                }

                if (!p.PropertyType.IsAssignableFrom(propertyInfos[i].PropertyType))
                {
                    continue;
                }

                p.SetValue(destination, propertyInfos[i].GetValue(source, null), null);
            }
        }
        #endregion
    }
}
