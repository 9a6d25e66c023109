/* Stand-in for wininet.dll's InternetGetConnectedState (016 checks the connection before each request): connected
 * when a network interface (loopback included) is up and running. */
#include <ifaddrs.h>
#include <net/if.h>

int InternetGetConnectedState(int *description, int reserved)
{
    struct ifaddrs *list, *i;
    int up = 0;
    if (getifaddrs(&list) != 0) return 0;
    for (i = list; i; i = i->ifa_next)
        if ((i->ifa_flags & IFF_UP) && (i->ifa_flags & IFF_RUNNING)) up = 1;
    freeifaddrs(list);
    return up;
}
