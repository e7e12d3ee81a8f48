/* Stand-in for GetUserGeoID of Windows' kernel32.dll: the geo id held in the environment
   variable GEOID, -1 when it is unset. */
#include <stdlib.h>

int GetUserGeoID(int geoClass)
{
	const char *strGeoId = getenv("GEOID");
	return strGeoId != NULL ? atoi(strGeoId) : -1;
}
