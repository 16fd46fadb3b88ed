// Stand-in for the Dreamteck Splines plug-in: the scripts import its namespace and use none of its
// types, so it stays empty.
namespace Dreamteck.Splines
{
}
