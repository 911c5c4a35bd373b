/*
 * Pairs a property name with its value text, which may start with PROPERTY: or SQL:.
 */
namespace MasterDataManager.Shared.Model
{
	public class AdvancedProperty
	{
        public string Property { get; private set; }
        public string Value { get; private set; }

		public AdvancedProperty(string property, string value)
		{
            Property = property;
			Value = value;
		}
	}
}
