/*
 * Stand-in for the Warp3 controller library ("Warp3.umbin.dll", the motion-control library of the
 * servo controller chip) and for the controller behind it, built as a shared object of that name.
 * It is not the real library: it simulates one controller with one axis per TCP address or COM
 * port that is opened, kept for the life of the process. Registers read back what was written;
 * motion takes time at the commanded velocity; travel has limit switches and, a little past each,
 * a hard stop, fixed in travel whatever position is set; index pulses come at a fixed pitch; the
 * motor command follows the position error; the inputs are looped back to the outputs; event
 * actions, breakpoints, capture, the I/O peripherals, device defaults and buffers work as the C#
 * code expects of them.
 */
#include <math.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <stdio.h>
#include <time.h>

#define RES_OK 0
#define RES_INVALID_PARAMETER 0x4
#define RES_NOT_CONNECTED 0x1008

/* Travel, in counts from its middle: limit switches from +-LIMIT_POS outward, just past the index
 * marks at +-20000 (so a home by limit then index ends off the switch), hard stops at
 * +-HARD_STOP_POS (which sits on an index mark), index pulses every INDEX_PITCH counts. */
#define LIMIT_POS 20020.0
#define HARD_STOP_POS 23000.0
#define INDEX_PITCH 1000.0
#define INDEX_HALF_WIDTH 30.0
#define STEP_SEC 0.0005
#define BUFFER_WORDS 1024
#define NUM_DEFAULTS 64

/* Bits of the chip's status words. */
#define EV_MOTION_COMPLETE 0x1
#define EV_BREAKPOINT1 0x4
#define EV_CAPTURE 0x8
#define EV_MOTION_ERROR 0x10
#define EV_POS_LIMIT 0x20
#define EV_NEG_LIMIT 0x40
#define EV_BREAKPOINT2 0x4000
#define ACT_PHASING 0x1
#define ACT_SETTLED 0x80
#define ACT_IN_MOTION 0x400
#define SIG_INDEX 0x4
#define SIG_HOME 0x8
#define SIG_POS_LIMIT 0x10
#define SIG_NEG_LIMIT 0x20
#define OUTPUT_ENABLED 0x2

enum { PROFILE_TRAPEZOIDAL, PROFILE_VELOCITY, PROFILE_SCURVE };
enum { MOVE_NONE, MOVE_POSITION, MOVE_VELOCITY };
enum { TRIGGER_TIME = 7, TRIGGER_EVENT = 8, TRIGGER_SIGNAL = 10 };

typedef struct Breakpoint { uint16_t axis; uint8_t action, trigger; int32_t value; } Breakpoint;
typedef struct Buffer { uint32_t start, length, readIndex, writeIndex; } Buffer;

typedef struct Controller {
    char key[64];
    struct Controller *next;
    double lastReal, simTime;
    /* motion state, in counts and counts per second; origin is where the reported 0 lies in travel */
    double actual, commanded, speed, target, origin;
    int move;
    /* registers */
    uint16_t profileMode, stopMode, activeOpMode, signalSense, captureSource, events, activity;
    int32_t position, velocity, captureValue;
    uint32_t accel, decel, jerk, startVelocity, sampleTimeUs, positionErrorLimit;
    int dirty, captureArmed, indexNow;
    uint16_t reg16[64];
    int32_t reg32[64];
    uint16_t eventActions[8];
    int32_t positionLoop[32];
    uint16_t foldback[4], currentLoop[4][8], foc[4][8], busLimits[8];
    Breakpoint breakpoints[2];
    Buffer buffers[4];
    int32_t memory[BUFFER_WORDS];
    uint32_t defaultCodes[NUM_DEFAULTS], defaultValues[NUM_DEFAULTS];
    int numDefaults;
    uint16_t outputs;
    uint16_t temperature, busVoltage;
} Controller;

/* One handle type serves peripherals, devices and axes; open attaches it to a controller. */
typedef struct Handle { Controller *c; uint16_t pio; } Handle;

static Controller *controllers;

static double now_seconds(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return ts.tv_sec + ts.tv_nsec / 1e9;
}

static Controller *find_controller(const char *key)
{
    Controller *c;
    for (c = controllers; c; c = c->next)
        if (strcmp(c->key, key) == 0) return c;
    c = calloc(1, sizeof *c);
    snprintf(c->key, sizeof c->key, "%s", key);
    c->lastReal = now_seconds();
    c->sampleTimeUs = 204;
    c->activeOpMode = 1;
    c->activity = ACT_SETTLED;
    c->captureArmed = 1;
    c->buffers[0].length = BUFFER_WORDS;
    c->temperature = 25 * 256;
    c->busVoltage = 35263; /* 48 V at 0.0013612 V per count */
    c->next = controllers;
    controllers = c;
    return c;
}

static double cycle_sec(Controller *c) { return (c->sampleTimeUs ? c->sampleTimeUs : 1) * 1e-6; }

static int on_index(double pos)
{
    return fabs(pos - round(pos / INDEX_PITCH) * INDEX_PITCH) <= INDEX_HALF_WIDTH;
}

/* The five input lines are looped back to the five output lines: inputs 0-3 are the low bits of
 * the input word and input 4 is the home signal, all active-low. */
static const uint16_t OUTPUT_MASKS[5] = { 0x01, 0x02, 0x10, 0x20, 0x40 };

static uint16_t input_word(Controller *c)
{
    uint16_t word = 0;
    int i;
    for (i = 0; i < 4; i++)
        if (!(c->outputs & OUTPUT_MASKS[i])) word |= 1 << i;
    return word;
}

/* Each bit is its input's level inverted by its sense bit. The limit switches are wired
 * active-low, so with their sense bits set they read 0 while on the limit; the home input reads
 * 1 while idle; the index reads 1 on an index mark. */
static uint16_t signal_status(Controller *c)
{
    double travel = c->actual - c->origin;
    uint16_t level = c->outputs & OUTPUT_MASKS[4] ? 0 : SIG_HOME;
    if (travel >= LIMIT_POS) level |= SIG_POS_LIMIT;
    if (travel <= -LIMIT_POS) level |= SIG_NEG_LIMIT;
    if (c->indexNow || on_index(travel)) level |= SIG_INDEX;
    return level ^ c->signalSense;
}

/* The position loop's output: Kp times the position error, within the motor limit. */
static int16_t motor_command(Controller *c)
{
    double limit = c->reg16[1];
    return (int16_t)fmax(-limit, fmin(limit, c->positionLoop[0] * (c->commanded - c->actual)));
}

static void stop_motion(Controller *c)
{
    if (c->move != MOVE_NONE) c->events |= EV_MOTION_COMPLETE;
    c->move = MOVE_NONE;
    c->speed = 0;
}

static void apply_action(Controller *c, int action)
{
    switch (action) {
    case 2: case 3: stop_motion(c); break;
    case 8: stop_motion(c); c->commanded = c->actual; break;
    case 5: case 6: case 7:
        stop_motion(c);
        c->commanded = c->actual;
        c->activeOpMode &= ~OUTPUT_ENABLED;
        break;
    default: break;
    }
}

/* A trigger value with an upper word packs mask << 16 | sense, otherwise mask << 8 | sense. */
static int masked_match(uint16_t status, uint32_t value)
{
    uint32_t mask = value >> 16 ? value >> 16 : (value >> 8) & 0xFF;
    uint32_t sense = value >> 16 ? value & 0xFFFF : value & 0xFF;
    return (status & mask) == (sense & mask);
}

static void check_breakpoints(Controller *c)
{
    int i;
    for (i = 0; i < 2; i++) {
        Breakpoint *b = &c->breakpoints[i];
        int hit = 0;
        if (b->trigger == TRIGGER_SIGNAL) hit = masked_match(signal_status(c), (uint32_t)b->value);
        else if (b->trigger == TRIGGER_EVENT) hit = masked_match(c->events, (uint32_t)b->value);
        else if (b->trigger == TRIGGER_TIME) hit = c->simTime / cycle_sec(c) >= (uint32_t)b->value;
        if (hit) {
            b->trigger = 0;
            c->events |= i == 0 ? EV_BREAKPOINT1 : EV_BREAKPOINT2;
            apply_action(c, b->action);
        }
    }
}

static void step(Controller *c, double dt)
{
    double before = c->actual - c->origin, travel;
    if (c->move != MOVE_NONE) check_breakpoints(c); /* a condition that already holds stops it at once */
    if (c->move == MOVE_POSITION) {
        double left = c->target - c->commanded;
        if (fabs(left) <= c->speed * dt) { c->commanded = c->target; stop_motion(c); }
        else c->commanded += (left > 0 ? 1 : -1) * c->speed * dt;
    } else if (c->move == MOVE_VELOCITY) {
        c->commanded += c->speed * dt;
    }
    travel = fmax(-HARD_STOP_POS, fmin(HARD_STOP_POS, c->commanded - c->origin));
    c->actual = c->origin + travel;
    c->indexNow = floor(before / INDEX_PITCH) != floor(travel / INDEX_PITCH) || on_index(travel);
    if (c->indexNow && c->captureArmed && c->captureSource == 0) {
        c->captureValue = (int32_t)lround(c->origin + round(travel / INDEX_PITCH) * INDEX_PITCH);
        c->captureArmed = 0;
        c->events |= EV_CAPTURE;
    }
    /* A switch that is on raises its event while the motion drives toward it, even against a stop. */
    if (travel >= LIMIT_POS && c->commanded - c->origin > before) { c->events |= EV_POS_LIMIT; apply_action(c, c->eventActions[1]); }
    if (travel <= -LIMIT_POS && c->commanded - c->origin < before) { c->events |= EV_NEG_LIMIT; apply_action(c, c->eventActions[2]); }
    if (c->positionErrorLimit && fabs(c->commanded - c->actual) > c->positionErrorLimit) {
        c->events |= EV_MOTION_ERROR;
        apply_action(c, c->eventActions[3]);
    }
    if (c->move != MOVE_NONE) check_breakpoints(c);
}

/* Brings the simulation up to the present; every call into the library starts here. */
static void advance(Controller *c)
{
    double real = now_seconds();
    double dt = real - c->lastReal;
    c->lastReal = real;
    if (dt > 30) dt = 30;
    while (dt > 0) {
        double d = dt < STEP_SEC ? dt : STEP_SEC;
        c->simTime += d;
        if (c->move != MOVE_NONE) step(c, d);
        dt -= d;
    }
    c->activity = (c->activity & ACT_PHASING) | (c->move != MOVE_NONE ? ACT_IN_MOTION : ACT_SETTLED);
}

static Controller *attached(void *h)
{
    Handle *handle = h;
    if (!handle || !handle->c) return NULL;
    advance(handle->c);
    return handle->c;
}

#define AXIS Controller *c = attached(hAxis); if (!c) return RES_NOT_CONNECTED
#define SET(NAME, TYPE, FIELD) uint32_t PMDSet##NAME(void *hAxis, TYPE v) { AXIS; c->FIELD = v; return RES_OK; }
#define GET(NAME, TYPE, EXPR) uint32_t PMDGet##NAME(void *hAxis, TYPE *v) { AXIS; *v = (TYPE)(EXPR); return RES_OK; }
#define SETGET(NAME, TYPE, FIELD) SET(NAME, TYPE, FIELD) GET(NAME, TYPE, c->FIELD)
#define REG16(NAME, INDEX) SET(NAME, uint16_t, reg16[INDEX])

/* ---- handles, peripherals, devices ---- */

void *PMDPeriphAlloc(void) { return calloc(1, sizeof(Handle)); }
void *PMDDeviceAlloc(void) { return calloc(1, sizeof(Handle)); }
void *PMDAxisAlloc(void) { return calloc(1, sizeof(Handle)); }
void PMDPeriphFree(void *h) { free(h); }
void PMDDeviceFree(void *h) { free(h); }
void PMDAxisFree(void *h) { free(h); }

uint32_t PMDPeriphOpenTCP(void *hPeriph, void *hDevice, uint32_t ip, uint32_t port, uint32_t timeout)
{
    char key[64];
    (void)hDevice; (void)timeout;
    snprintf(key, sizeof key, "tcp:%u.%u.%u.%u:%u", ip >> 24, (ip >> 16) & 0xFF, (ip >> 8) & 0xFF, ip & 0xFF, port);
    ((Handle *)hPeriph)->c = find_controller(key);
    return RES_OK;
}

uint32_t PMDPeriphOpenCOM(void *hPeriph, void *hDevice, uint32_t portnum, uint32_t baud, uint32_t parity, uint32_t stopbits)
{
    char key[64];
    (void)hDevice; (void)baud; (void)parity; (void)stopbits;
    if (portnum > 255) return RES_INVALID_PARAMETER;
    snprintf(key, sizeof key, "com:%u", portnum + 1);
    ((Handle *)hPeriph)->c = find_controller(key);
    return RES_OK;
}

uint32_t PMDPeriphOpenPIO(void *hPeriph, void *hDevice, uint16_t address, uint8_t irq, uint32_t datasize)
{
    Controller *c = attached(hDevice);
    (void)irq; (void)datasize;
    if (!c) return RES_NOT_CONNECTED;
    if (address != 64 && address != 80 && address != 96) return RES_INVALID_PARAMETER;
    ((Handle *)hPeriph)->c = c;
    ((Handle *)hPeriph)->pio = address;
    return RES_OK;
}

/* The analog block answers with the packaging code of a Warp3 with I/O; inputs are active-low. */
uint32_t PMDPeriphRead(void *hPeriph, int16_t *data, uint32_t offset, uint32_t length)
{
    Handle *p = hPeriph;
    Controller *c = attached(hPeriph);
    uint32_t i;
    (void)offset;
    if (!c) return RES_NOT_CONNECTED;
    for (i = 0; i < length; i++)
        data[i] = (int16_t)(p->pio == 64 ? 49152 : p->pio == 80 ? input_word(c) : c->outputs);
    return RES_OK;
}

/* An output word is mask << 8 | level bits; a level bit set turns that output off. */
uint32_t PMDPeriphWrite(void *hPeriph, int16_t *data, uint32_t offset, uint32_t length)
{
    Handle *p = hPeriph;
    Controller *c = attached(hPeriph);
    uint32_t i;
    (void)offset;
    if (!c) return RES_NOT_CONNECTED;
    if (p->pio != 96) return RES_INVALID_PARAMETER;
    for (i = 0; i < length; i++) {
        uint16_t word = (uint16_t)data[i];
        uint16_t mask = word >> 8;
        c->outputs = (uint16_t)((c->outputs & ~mask) | (mask & ~word));
    }
    return RES_OK;
}

uint32_t PMDPeriphClose(void *h) { if (h) ((Handle *)h)->c = NULL; return RES_OK; }

uint32_t PMDRPDeviceOpen(void *hDevice, void *hPeriph)
{
    Controller *c = attached(hPeriph);
    if (!c) return RES_NOT_CONNECTED;
    ((Handle *)hDevice)->c = c;
    return RES_OK;
}

uint32_t PMDDeviceClose(void *h) { if (h) ((Handle *)h)->c = NULL; return RES_OK; }

uint32_t PMDDeviceGetVersion(void *hDevice, uint32_t *major, uint32_t *minor)
{
    if (!attached(hDevice)) return RES_NOT_CONNECTED;
    *major = 2;
    *minor = 1;
    return RES_OK;
}

static uint32_t *default_slot(Controller *c, uint32_t code, int create)
{
    int i;
    for (i = 0; i < c->numDefaults; i++)
        if (c->defaultCodes[i] == code) return &c->defaultValues[i];
    if (!create || c->numDefaults == NUM_DEFAULTS) return NULL;
    c->defaultCodes[c->numDefaults] = code;
    c->defaultValues[c->numDefaults] = 0;
    return &c->defaultValues[c->numDefaults++];
}

uint32_t PMDDeviceGetDefault(void *hDevice, uint32_t code, void *value, uint32_t size)
{
    Controller *c = attached(hDevice);
    uint32_t *slot, zero = 0;
    if (!c) return RES_NOT_CONNECTED;
    slot = default_slot(c, code, 0);
    memcpy(value, slot ? slot : &zero, size < 4 ? size : 4);
    return RES_OK;
}

uint32_t PMDDeviceSetDefault(void *hDevice, uint32_t code, void *value, uint32_t size)
{
    Controller *c = attached(hDevice);
    uint32_t *slot;
    if (!c) return RES_NOT_CONNECTED;
    if (!(slot = default_slot(c, code, 1))) return RES_INVALID_PARAMETER;
    *slot = 0;
    memcpy(slot, value, size < 4 ? size : 4);
    return RES_OK;
}

uint32_t PMDAxisOpen(void *hAxis, void *hDevice, uint16_t axisNumber)
{
    Controller *c = attached(hDevice);
    if (!c) return RES_NOT_CONNECTED;
    if (axisNumber != 0) return RES_INVALID_PARAMETER;
    ((Handle *)hAxis)->c = c;
    return RES_OK;
}

uint32_t PMDAxisClose(void *h) { if (h) ((Handle *)h)->c = NULL; return RES_OK; }

uint32_t PMDGetCMotionVersion(uint32_t *major, uint32_t *minor) { *major = 2; *minor = 1; return RES_OK; }

uint32_t PMDGetVersion(void *hAxis, uint16_t *family, uint16_t *motorType, uint16_t *numberAxes,
    uint16_t *specialAndChipCount, uint16_t *custom, uint16_t *major, uint16_t *minor)
{
    AXIS;
    *family = 7; *motorType = 1; *numberAxes = 1; *specialAndChipCount = 3;
    *custom = 0; *major = 2; *minor = 1;
    return RES_OK;
}

/* ---- profile and motion ---- */

SET(ProfileMode, uint16_t, profileMode)
uint32_t PMDSetPosition(void *hAxis, int32_t v) { AXIS; c->position = v; c->dirty = 1; return RES_OK; }
GET(Position, int32_t, c->position)
uint32_t PMDSetVelocity(void *hAxis, int32_t v) { AXIS; c->velocity = v; c->dirty = 1; return RES_OK; }
SET(StartVelocity, uint32_t, startVelocity)
SET(Acceleration, uint32_t, accel)
SET(Deceleration, uint32_t, decel)
SET(Jerk, uint32_t, jerk)
SET(StopMode, uint16_t, stopMode)
SETGET(PositionErrorLimit, uint32_t, positionErrorLimit)
SETGET(SampleTime, uint32_t, sampleTimeUs)
SETGET(SignalSense, uint16_t, signalSense)
SETGET(CaptureSource, uint16_t, captureSource)

/* Update starts what the buffered registers ask for: a stop, or a move written since the last one. */
uint32_t PMDUpdate(void *hAxis)
{
    AXIS;
    if (c->stopMode) {
        stop_motion(c);
        c->stopMode = 0;
        c->dirty = 0;
    } else if (c->dirty) {
        double perSec = c->velocity / 65536.0 / cycle_sec(c);
        c->dirty = 0;
        if (!(c->activeOpMode & OUTPUT_ENABLED)) return RES_OK;
        c->events &= ~EV_MOTION_COMPLETE;
        if (c->profileMode == PROFILE_VELOCITY) {
            c->move = perSec != 0 ? MOVE_VELOCITY : MOVE_NONE;
            c->speed = perSec;
        } else {
            c->target = c->position;
            c->speed = fabs(perSec);
            c->move = c->speed > 0 ? MOVE_POSITION : MOVE_NONE;
        }
        if (c->move == MOVE_NONE) c->events |= EV_MOTION_COMPLETE;
        advance(c);
    }
    return RES_OK;
}

GET(ActualPosition, int32_t, lround(c->actual))
GET(ActualVelocity, int32_t, lround((c->move != MOVE_NONE && fabs(c->actual - c->origin) < HARD_STOP_POS ? c->speed : 0) * cycle_sec(c) * 65536.0))
GET(PositionError, int32_t, lround(c->commanded - c->actual))
GET(Time, uint32_t, c->simTime / cycle_sec(c))
GET(EventStatus, uint16_t, c->events)
GET(ActivityStatus, uint16_t, c->activity)
GET(SignalStatus, uint16_t, signal_status(c))
GET(ActiveOperatingMode, uint16_t, c->activeOpMode)
GET(Temperature, uint16_t, c->temperature)
GET(BusVoltage, uint16_t, c->busVoltage)

uint32_t PMDSetActualPosition(void *hAxis, int32_t position)
{
    AXIS;
    c->origin += position - c->actual;
    c->actual = c->commanded = c->target = position;
    return RES_OK;
}

uint32_t PMDClearPositionError(void *hAxis) { AXIS; c->commanded = c->actual; return RES_OK; }

uint32_t PMDResetEventStatus(void *hAxis, uint16_t mask) { AXIS; c->events &= mask; return RES_OK; }

uint32_t PMDSetOperatingMode(void *hAxis, uint16_t mode)
{
    AXIS;
    c->activeOpMode = mode;
    if (!(mode & OUTPUT_ENABLED)) { stop_motion(c); c->commanded = c->actual; }
    return RES_OK;
}

uint32_t PMDSetEventAction(void *hAxis, uint16_t eventType, uint16_t action)
{
    AXIS;
    if (eventType >= 8) return RES_INVALID_PARAMETER;
    c->eventActions[eventType] = action;
    return RES_OK;
}

uint32_t PMDSetBreakpoint(void *hAxis, uint16_t id, uint16_t sourceAxis, uint8_t action, uint8_t trigger)
{
    AXIS;
    if (id > 1) return RES_INVALID_PARAMETER;
    c->breakpoints[id].axis = sourceAxis;
    c->breakpoints[id].action = action;
    c->breakpoints[id].trigger = trigger;
    return RES_OK;
}

uint32_t PMDGetBreakpoint(void *hAxis, uint16_t id, uint16_t *sourceAxis, uint8_t *action, uint8_t *trigger)
{
    AXIS;
    if (id > 1) return RES_INVALID_PARAMETER;
    *sourceAxis = c->breakpoints[id].axis;
    *action = c->breakpoints[id].action;
    *trigger = c->breakpoints[id].trigger;
    return RES_OK;
}

uint32_t PMDSetBreakpointValue(void *hAxis, uint16_t id, int32_t value)
{
    AXIS;
    if (id > 1) return RES_INVALID_PARAMETER;
    c->breakpoints[id].value = value;
    return RES_OK;
}

/* Reading the captured position re-arms the capture. */
uint32_t PMDGetCaptureValue(void *hAxis, int32_t *position)
{
    AXIS;
    *position = c->captureValue;
    c->captureArmed = 1;
    return RES_OK;
}

uint32_t PMDInitializePhase(void *hAxis) { AXIS; c->activity |= ACT_PHASING; return RES_OK; }

uint32_t PMDReset(void *hAxis)
{
    AXIS;
    stop_motion(c);
    c->commanded = c->actual;
    c->events = 0;
    c->activeOpMode = 1;
    c->dirty = 0;
    memset(c->breakpoints, 0, sizeof c->breakpoints);
    memset(c->eventActions, 0, sizeof c->eventActions);
    return RES_OK;
}

/* ---- registers that only hold what was written ---- */

SETGET(MotorLimit, uint16_t, reg16[1])
SETGET(MotorBias, int16_t, reg32[2])
SETGET(SettleTime, uint16_t, reg16[3])
SETGET(SettleWindow, uint16_t, reg16[4])
REG16(TrackingWindow, 5)
REG16(MotionCompleteMode, 6)
SET(GearRatio, int32_t, reg32[7])
REG16(ActualPositionUnits, 8)
REG16(EncoderSource, 9)
REG16(PWMFrequency, 12)
SETGET(CommutationMode, uint16_t, reg16[13])
REG16(PhaseInitializeMode, 14)
REG16(PhasePrescale, 15)
REG16(PhaseCounts, 16)
REG16(PhaseInitializeTime, 17)
REG16(PhaseCorrectionMode, 20)
REG16(InterruptMask, 21)
REG16(CurrentControlMode, 25)
REG16(FaultOutMask, 27)
REG16(OvertemperatureLimit, 28)
GET(ActiveMotorCommand, int16_t, motor_command(c))
GET(InstructionError, uint16_t, 0)
GET(DriveFaultStatus, uint16_t, 0)
uint32_t PMDClearDriveFaultStatus(void *hAxis) { AXIS; return RES_OK; }

#define PAIR_SET(NAME, TA, FA, TB, FB) \
    uint32_t PMDSet##NAME(void *hAxis, TA a, TB b) { AXIS; c->FA = a; c->FB = b; return RES_OK; }

PAIR_SET(GearMaster, uint16_t, reg16[30], uint16_t, reg16[31])
PAIR_SET(EncoderToStepRatio, uint16_t, reg16[32], uint16_t, reg16[33])
PAIR_SET(AuxiliaryEncoderSource, uint8_t, reg16[34], uint16_t, reg16[35])

#define INDEXED_SET(NAME, TI, TV, ARRAY, SIZE) \
    uint32_t PMDSet##NAME(void *hAxis, TI i, TV v) { AXIS; if (i >= SIZE) return RES_INVALID_PARAMETER; c->ARRAY[i] = v; return RES_OK; }
#define INDEXED_SETGET(NAME, TI, TV, ARRAY, SIZE) INDEXED_SET(NAME, TI, TV, ARRAY, SIZE) \
    uint32_t PMDGet##NAME(void *hAxis, TI i, TV *v) { AXIS; if (i >= SIZE) return RES_INVALID_PARAMETER; *v = (TV)c->ARRAY[i]; return RES_OK; }

INDEXED_SETGET(PositionLoop, uint16_t, int32_t, positionLoop, 32)
INDEXED_SETGET(CurrentFoldback, uint16_t, uint16_t, foldback, 4)
INDEXED_SET(BusVoltageLimits, uint16_t, uint16_t, busLimits, 8)

#define LOOP_SET(NAME, ARRAY) \
    uint32_t PMDSet##NAME(void *hAxis, uint8_t a, uint8_t p, uint16_t v) { AXIS; if (a >= 4 || p >= 8) return RES_INVALID_PARAMETER; c->ARRAY[a][p] = v; return RES_OK; }

LOOP_SET(CurrentLoop, currentLoop)
LOOP_SET(FOC, foc)

/* The measured current is the motor command on the loop's 2^14 full scale. */
uint32_t PMDGetFOCValue(void *hAxis, uint8_t loop, uint8_t node, int32_t *value)
{
    AXIS;
    (void)loop;
    *value = node == 8 ? motor_command(c) / 2 : 0;
    return RES_OK;
}

uint32_t PMDSetAxisOutMask(void *hAxis, uint16_t sourceAxis, uint8_t sourceRegister, uint16_t selectionMask, uint16_t senseMask)
{
    AXIS;
    c->reg16[36] = sourceAxis; c->reg16[37] = sourceRegister; c->reg16[38] = selectionMask; c->reg16[39] = senseMask;
    return RES_OK;
}

/* ---- buffers: read and write indexes advance by one on each access ---- */

#define BUFFER Buffer *b; AXIS; if (id >= 4) return RES_INVALID_PARAMETER; b = &c->buffers[id]
#define BUFFER_SET(NAME, FIELD) \
    uint32_t PMDSet##NAME(void *hAxis, uint16_t id, uint32_t v) { BUFFER; b->FIELD = v; return RES_OK; }

BUFFER_SET(BufferReadIndex, readIndex)
BUFFER_SET(BufferWriteIndex, writeIndex)

uint32_t PMDWriteBuffer(void *hAxis, uint16_t id, int32_t data)
{
    BUFFER;
    if (!b->length || b->start + b->writeIndex >= BUFFER_WORDS) return RES_INVALID_PARAMETER;
    c->memory[b->start + b->writeIndex] = data;
    b->writeIndex = (b->writeIndex + 1) % b->length;
    return RES_OK;
}

uint32_t PMDReadBuffer(void *hAxis, uint16_t id, int32_t *data)
{
    BUFFER;
    if (!b->length || b->start + b->readIndex >= BUFFER_WORDS) return RES_INVALID_PARAMETER;
    *data = c->memory[b->start + b->readIndex];
    b->readIndex = (b->readIndex + 1) % b->length;
    return RES_OK;
}
