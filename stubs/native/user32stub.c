/*
 * Stand-in for the Windows user32 window-painting calls that the project imports, for Mono on
 * Linux (mapped with <dllmap dll="user32" ...>). There is no Win32 window under Mono's
 * WinForms, so they do nothing: LockWindowUpdate and HideCaret report success, and SendMessage
 * (used for EM_FORMATRANGE) returns 0, which for that message means nothing was formatted.
 */
#include <stdint.h>

int32_t LockWindowUpdate(void *hWnd)
{
    (void)hWnd;
    return 1;
}

int32_t HideCaret(void *hWnd)
{
    (void)hWnd;
    return 1;
}

intptr_t SendMessage(void *hWnd, int32_t msg, int32_t wParam, int64_t lParam)
{
    (void)hWnd;
    (void)msg;
    (void)wParam;
    (void)lParam;
    return 0;
}
