/*
 * A plain mutable pair of a description and a string value.
 */
namespace GarveRen.Helpers
{
    public class ValueObject
    {
        public ValueObject()
        {
            
        }

        public string Description { get; set; }

        public string Value { get; set; }
    }
}
