/*
 * Stand-in for Windows CE's coredll.dll and the board's ADC1: stream driver, wired to its test
 * fixture; there is no board on these machines. Build: gcc -shared -fPIC -o libcoredll.so coredll.c
 * Mono finds it for DllImport "coredll.dll" beside the .exe or on LD_LIBRARY_PATH.
 *
 * Fixture: each line of DIO channel 0 loops back through an inverter to the same line of
 * channel 1; ADC 2 and 4 read AO1 (PWM B), ADC 3 and 5 read AO0 (PWM A) as 2000 - 1188 x duty.
 * ADC1_UNPLUGGED=1 at start: the fixture is absent, channel 1's inputs and every ADC read 0.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define HANDLE_ADC1 ((void *)0xADC1)
#define INVALID_HANDLE_VALUE ((void *)-1)

enum
{
    IOCTL_GPIO_GET_IN_OUT_STATUS = 621,
    IOCTL_GPIO_SET_IN_OUT_STATUS = 622,
    IOCTL_GPIO_GET_VALUE_DIO = 623,
    IOCTL_GPIO_SET_VALUE_DIO = 624,
    IOCTL_GPIO_SET_VALUE_DIO_BYTE = 625,
    IOCTL_TSADC_CHANNEL = 805,
    IOCTL_PWM_GET_DATA_VALUE = 810,
    IOCTL_PWM_SET_START_STOP = 811,
    IOCTL_PWM_SET_MODE_VAL = 812,
    IOCTL_PWM_SET_INVERSE_VAL = 813,
    IOCTL_PWM_SET_CLOCK_DIVIDE_VAL = 814,
    IOCTL_PWM_SET_LOOP_VAL = 815,
    IOCTL_PWM_SET_PSTN_VAL = 816,
    IOCTL_PWM_SET_OUT_REG_VAL = 817
};

/* PWM registers in IOControl's EnumPwm order */
enum { PWM_ST, PWM_EN, PWM_MODE, PWM_LOOP, PWM_PSTN, PWM_OUT_REG = PWM_PSTN + 8, PWM_REGS = PWM_OUT_REG + 16 };

static uint8_t dio_dir[2];
static uint8_t dio_latch[2];
static uint32_t pwm[PWM_REGS];
static int unplugged;

static void set_field(uint32_t *reg, int shift, uint32_t mask, uint32_t val)
{
    *reg = (*reg & ~(mask << shift)) | ((val & mask) << shift);
}

static uint32_t dio_read(int ch)
{
    uint8_t level0 = dio_latch[0] & dio_dir[0];
    uint8_t fixture = (ch == 1 && !unplugged) ? (uint8_t)~level0 : 0;
    return (dio_latch[ch] & dio_dir[ch]) | (fixture & (uint8_t)~dio_dir[ch]);
}

/* Analog output duty of PWM channel ch (AO0 = A, AO1 = B) from its first two position slots */
static double ao_duty(int ch)
{
    uint32_t reg = pwm[PWM_PSTN + 2 * ch];
    double a = reg & 0xffff, b = reg >> 16;
    if (!(pwm[PWM_ST] & (1u << ch)) || a + b == 0)
        return 0;
    return a / (a + b);
}

static uint32_t adc_read(uint32_t adc)
{
    if (unplugged || adc < 2 || adc > 5)
        return 0;
    return (uint32_t)(2000 - 1188 * ao_duty((adc & 1) ? 0 : 1) + 0.5);
}

void *CreateFile(const uint16_t *name, uint32_t access, uint32_t share, void *security,
                 uint32_t disposition, uint32_t flags, void *template_file)
{
    static const char adc1[] = "ADC1:";
    const char *env = getenv("ADC1_UNPLUGGED");
    size_t i;
    for (i = 0; i < sizeof adc1; i++)
        if (name[i] != (uint16_t)adc1[i])
            return INVALID_HANDLE_VALUE;
    unplugged = env && strcmp(env, "1") == 0;
    return HANDLE_ADC1;
}

int DeviceIoControl(void *device, uint32_t code, const uint8_t *in, uint32_t in_size,
                    uint8_t *out, uint32_t out_size, int32_t *returned, void *overlapped)
{
    uint32_t arg, val, result = 0;
    uint32_t fn = (code >> 2) & 0xfff;
    int read = 0;
    if (device != HANDLE_ADC1 || in_size < 4 || out_size < 4)
        return 0;
    arg = in[0] | in[1] << 8 | in[2] << 16 | (uint32_t)in[3] << 24;
    val = out[0] | out[1] << 8 | out[2] << 16 | (uint32_t)out[3] << 24;

    /* DIO and PWM channels: 0..1 and 0..3; position and out register slots: 0..15 */
    switch (fn)
    {
    case IOCTL_GPIO_GET_IN_OUT_STATUS: if (arg > 1) return 0; read = 1; result = dio_dir[arg]; break;
    case IOCTL_GPIO_SET_IN_OUT_STATUS: if (arg > 1) return 0; dio_dir[arg] = (uint8_t)val; break;
    case IOCTL_GPIO_GET_VALUE_DIO: if (arg > 1) return 0; read = 1; result = dio_read(arg); break;
    case IOCTL_GPIO_SET_VALUE_DIO_BYTE: if (arg > 1) return 0; dio_latch[arg] = (uint8_t)val; break;
    case IOCTL_GPIO_SET_VALUE_DIO:
        /* index = 256 x channel + bit */
        if ((arg >> 8) > 1 || (arg & 0xff) > 7)
            return 0;
        dio_latch[arg >> 8] = (uint8_t)((dio_latch[arg >> 8] & ~(1u << (arg & 0xff))) | ((val != 0) << (arg & 0xff)));
        break;
    case IOCTL_TSADC_CHANNEL: read = 1; result = adc_read(arg); break;
    case IOCTL_PWM_GET_DATA_VALUE: if (arg >= PWM_REGS) return 0; read = 1; result = pwm[arg]; break;
    case IOCTL_PWM_SET_START_STOP:
        if (arg > 3)
            return 0;
        set_field(&pwm[PWM_ST], arg, 1, val != 0);
        set_field(&pwm[PWM_EN], arg, 1, val != 0);
        break;
    case IOCTL_PWM_SET_MODE_VAL: if (arg > 3) return 0; set_field(&pwm[PWM_MODE], 4 * arg, 0xf, val); break;
    case IOCTL_PWM_SET_INVERSE_VAL: if (arg > 3) return 0; set_field(&pwm[PWM_MODE], 16 + arg, 1, val); break;
    case IOCTL_PWM_SET_CLOCK_DIVIDE_VAL: if (arg > 3) return 0; set_field(&pwm[PWM_MODE], 24 + 2 * arg, 3, val); break;
    case IOCTL_PWM_SET_LOOP_VAL: if (arg > 3) return 0; set_field(&pwm[PWM_LOOP], 4 * arg, 0xf, val); break;
    case IOCTL_PWM_SET_PSTN_VAL:
        /* even slots the low half, odd slots the high half of a position register */
        if (arg > 15)
            return 0;
        set_field(&pwm[PWM_PSTN + arg / 2], (arg & 1) ? 16 : 0, 0xffff, val);
        break;
    case IOCTL_PWM_SET_OUT_REG_VAL: if (arg > 15) return 0; pwm[PWM_OUT_REG + arg] = val; break;
    default:
        return 0;
    }
    if (read)
    {
        out[0] = result & 0xff;
        out[1] = (result >> 8) & 0xff;
        out[2] = (result >> 16) & 0xff;
        out[3] = result >> 24;
        *returned = 4;
    }
    return 1;
}

int CloseHandle(void *handle)
{
    return handle == HANDLE_ADC1;
}
