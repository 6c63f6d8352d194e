/*
 * Stand-in for the native licence library PrivilegesWin32.dll that PrivilegesInterfaceWrapper P/Invokes.
 * The real library talks to the licence server; this one always refuses: the licence that was created is
 * never activated, its genuine check fails, it grants no privileges and has an empty backdoor code.
 * Only the functions that the program reaches are here.
 */
#include <stdbool.h>
#include <stdlib.h>
#include <string.h>

typedef struct { const char *Name; const char *Details; } Detail;
typedef struct { Detail *Details; int NumberOfDetails; } DisplayableDetails;
typedef void (*PrivilegesChangedDelegate)(bool result);

enum { LICENSE_GENUINE_FAILED = 2 };

static const char *created_license = "None";
static PrivilegesChangedDelegate privileges_changed = NULL;

void CreateWorkflowLicense(void) { created_license = "MultiOne Workflow"; }

void HookToPrivilegesChangedEventWin32(PrivilegesChangedDelegate func) { privileges_changed = func; }

void UnHookToPrivilegesChangedEventWin32(PrivilegesChangedDelegate func)
{
    if (privileges_changed == func)
    {
        privileges_changed = NULL;
    }
}

bool GetIsActivatedWin32(void) { return false; }

int GetIsLicenseGenuineWin32(bool forceCheck) { (void)forceCheck; return LICENSE_GENUINE_FAILED; }

static DisplayableDetails *NewDetails(int count)
{
    DisplayableDetails *details = malloc(sizeof(DisplayableDetails));
    details->Details = count ? calloc(count, sizeof(Detail)) : NULL;
    details->NumberOfDetails = count;
    return details;
}

DisplayableDetails *GetDisplayableLicenseDetailsWin32(void)
{
    DisplayableDetails *details = NewDetails(2);
    details->Details[0] = (Detail){ "License", created_license };
    details->Details[1] = (Detail){ "Activated", GetIsActivatedWin32() ? "Yes" : "No" };
    return details;
}

DisplayableDetails *GetDisplayablePrivilegesWin32(void) { return NewDetails(0); }

void FreeDisplayableDetailsWin32(DisplayableDetails *details)
{
    free(details->Details);
    free(details);
}

char *GetDisplayableBackdoorCodeWin32(void) { return calloc(1, 1); }

void FreeDisplayableBackdoorCodeWin32(char *backdoorCode) { free(backdoorCode); }
