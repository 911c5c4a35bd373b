// Namespaces the add-on's files import whose members the framework holds elsewhere; declared so
// those imports resolve.
namespace SBO.Functions.Extensions
{
}
