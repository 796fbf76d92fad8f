/* Stand-in for the Windows winmm.dll multimedia timer functions that the project calls (timeSetEvent,
   timeKillEvent) and that stop a job under Mono. Built as libwinmm.so into the output folder; the project's
   own DllImport("Winmm.dll") stays. Each timer runs on its own thread and calls the callback after every
   delay (periodic) or once (one-shot), until it is killed. */
#include <errno.h>
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <time.h>

#define TIME_PERIODIC 0x0001u
#define TIMERR_NOERROR 0u
#define MMSYSERR_INVALPARAM 11u
#define MAX_TIMERS 256

typedef void (*timer_callback)(uint32_t id, uint32_t msg, uintptr_t user, uintptr_t dw1, uintptr_t dw2);

typedef struct {
    uint32_t id;
    uint32_t delay_ms;
    int periodic;
    int killed;
    timer_callback callback;
    uintptr_t user;
    pthread_t thread;
} mm_timer;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static mm_timer *timers[MAX_TIMERS];
static uint32_t next_id = 1;

static void add_ms(struct timespec *t, uint32_t ms)
{
    t->tv_sec += ms / 1000;
    t->tv_nsec += (long)(ms % 1000) * 1000000L;
    if (t->tv_nsec >= 1000000000L) {
        t->tv_sec += 1;
        t->tv_nsec -= 1000000000L;
    }
}

static void *timer_thread(void *arg)
{
    mm_timer *timer = arg;
    struct timespec next;
    clock_gettime(CLOCK_MONOTONIC, &next);
    for (;;) {
        add_ms(&next, timer->delay_ms);
        while (clock_nanosleep(CLOCK_MONOTONIC, TIMER_ABSTIME, &next, NULL) == EINTR) {
        }
        pthread_mutex_lock(&lock);
        int killed = timer->killed;
        pthread_mutex_unlock(&lock);
        if (killed) {
            break;
        }
        timer->callback(timer->id, 0, timer->user, 0, 0);
        if (!timer->periodic) {
            break;
        }
    }
    return NULL;
}

uint32_t timeSetEvent(uint32_t delay, uint32_t resolution, timer_callback callback, uintptr_t user, uint32_t event)
{
    (void)resolution;
    if (callback == NULL || delay == 0) {
        return 0;
    }
    mm_timer *timer = calloc(1, sizeof(mm_timer));
    if (timer == NULL) {
        return 0;
    }
    timer->delay_ms = delay;
    timer->periodic = (event & TIME_PERIODIC) != 0;
    timer->callback = callback;
    timer->user = user;

    pthread_mutex_lock(&lock);
    int slot = -1;
    for (int i = 0; i < MAX_TIMERS; i++) {
        if (timers[i] == NULL) {
            slot = i;
            break;
        }
    }
    if (slot < 0) {
        pthread_mutex_unlock(&lock);
        free(timer);
        return 0;
    }
    timer->id = next_id++;
    timers[slot] = timer;
    pthread_mutex_unlock(&lock);

    if (pthread_create(&timer->thread, NULL, timer_thread, timer) != 0) {
        pthread_mutex_lock(&lock);
        timers[slot] = NULL;
        pthread_mutex_unlock(&lock);
        free(timer);
        return 0;
    }
    return timer->id;
}

/* Stops the timer: after it returns no callback of the timer runs any more, unless it is called from the
   timer's own callback, which then is the last one. */
uint32_t timeKillEvent(uint32_t id)
{
    mm_timer *timer = NULL;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < MAX_TIMERS; i++) {
        if (timers[i] != NULL && timers[i]->id == id) {
            timer = timers[i];
            timers[i] = NULL;
            break;
        }
    }
    if (timer != NULL) {
        timer->killed = 1;
    }
    pthread_mutex_unlock(&lock);
    if (timer == NULL) {
        return MMSYSERR_INVALPARAM;
    }
    if (pthread_equal(pthread_self(), timer->thread)) {
        pthread_detach(timer->thread);
        /* The thread ends after this callback returns; its memory stays (a few bytes per such kill). */
    } else {
        pthread_join(timer->thread, NULL);
        free(timer);
    }
    return TIMERR_NOERROR;
}
