// Namespace of the framework's network GUI binders; the view models import it and use none of them.
namespace Gravity.DataBinding.NetGUI
{
}
