/* Stands in for SmurApi.dll, the Windows library that changes display settings: each call only reports that it ran. */
#include <stdio.h>

void TurnOffHighContrast(void)
{
    fprintf(stderr, "SmurApi: TurnOffHighContrast\n");
}

void SetVisualSettings(int currentId)
{
    fprintf(stderr, "SmurApi: SetVisualSettings(%d)\n", currentId);
}
