/*
 * Three message severities, each tagged EnumMember for data-contract serialization by name.
 */
using Xamarin.Forms;
using System.Runtime.Serialization;

namespace Alvoro.Core
{
    public enum SeverityType
    {
        [EnumMember]Error,
        [EnumMember]Warning,
        [EnumMember]Information
    }
}
