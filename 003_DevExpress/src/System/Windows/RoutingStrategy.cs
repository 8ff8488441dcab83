/*
 * Lists the routing strategies: tunnel, bubble and direct.
 */
namespace System.Windows
{
    public enum RoutingStrategy
    {
        Tunnel,
        Bubble,
        Direct
    }
}
