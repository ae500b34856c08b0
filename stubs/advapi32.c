/* Stand-in for advapi32 on systems other than Windows, built into libadvapi32.so beside DorneRix.exe:
   RegDisableReflectionKey alone, which has no reflection to turn off here and only checks the handle. */
int RegDisableReflectionKey(void *hBase)
{
    return hBase ? 0 : 6; /* ERROR_SUCCESS : ERROR_INVALID_HANDLE */
}
