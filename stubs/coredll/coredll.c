/* Stand-in for the Windows CE core library (coredll.dll), which is not here.
   SendMessageW answers 0 to every message (no native list-view styles to read or set);
   MessageBeep rings the terminal bell (BEL on stderr). Built by cc into libcoredll.so. */
#include <stdio.h>

int SendMessageW(int hWnd, int msg, int wParam, void *lParam)
{
    (void)hWnd; (void)msg; (void)wParam; (void)lParam;
    return 0;
}

void MessageBeep(int code)
{
    (void)code;
    fputc('\a', stderr);
    fflush(stderr);
}
