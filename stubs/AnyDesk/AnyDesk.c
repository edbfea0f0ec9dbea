/* Stand-in for AnyDesk, the remote desktop program that ADResetter stops and starts again.
   It is not AnyDesk: it only starts and keeps running until it is killed.
   Built as stubs/AnyDesk/AnyDesk.exe, the name ADResetter looks for under %ProgramW6432%\AnyDesk. */
#include <unistd.h>

int main(void)
{
    for (;;)
        pause();
}
