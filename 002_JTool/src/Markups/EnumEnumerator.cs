/*
 * Markup extension that supplies the names of all values of the given enum type as a sequence of
 * strings, and rejects non-enum types when it is constructed.
 */
using System.Linq;
using System.Windows.Markup;

namespace JTool.Markups {
    public class EnumEnumerator : MarkupExtension {
        readonly Type T;

        public EnumEnumerator(Type type) {
            if (!type.IsEnum) throw new ArgumentException("Input type is not Enum.", nameof(type));
            T = type;
        }

        public override object ProvideValue(IServiceProvider serviceProvider) {
            return Enum.GetValues(T).Cast<object>().Select(x => x.ToString());
        }
    }
}
