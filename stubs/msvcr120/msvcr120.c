/* Stand-in for msvcr120.dll's floating-point control calls (004 and 020 reset the FPU after loading the seal
 * control): _fpreset restores the default environment, _controlfp applies the rounding control (_MCW_RC) and answers
 * the control word in the Microsoft layout (all exceptions masked, 53-bit precision). */
#include <fenv.h>

#define MCW_RC 0x300
#define RC_DOWN 0x100
#define RC_UP 0x200
#define RC_CHOP 0x300
#define DEFAULT_WORD 0x9001F

void _fpreset(void) { fesetenv(FE_DFL_ENV); }

unsigned int _controlfp(unsigned int value, unsigned int mask)
{
    if (mask & MCW_RC) {
        switch (value & MCW_RC) {
            case RC_DOWN: fesetround(FE_DOWNWARD); break;
            case RC_UP: fesetround(FE_UPWARD); break;
            case RC_CHOP: fesetround(FE_TOWARDZERO); break;
            default: fesetround(FE_TONEAREST); break;
        }
    }
    switch (fegetround()) {
        case FE_DOWNWARD: return DEFAULT_WORD | RC_DOWN;
        case FE_UPWARD: return DEFAULT_WORD | RC_UP;
        case FE_TOWARDZERO: return DEFAULT_WORD | RC_CHOP;
        default: return DEFAULT_WORD;
    }
}
