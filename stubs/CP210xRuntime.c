/* Stand-in for the device: a SiLabs CP210x dongle on a Windows COM port, with SiLabs'
 * CP210xRuntime.dll. Built into libCP210xRuntime.so, it exports what CP210xRuntime calls:
 * kernel32's CreateFile and CloseHandle on \\.\COMn, and CP210xRT_WriteLatch.
 * A dongle is on each port named in CP210X_PORTS (for example COM3,COM5). Each latch write
 * prints the port, the latch and the milliseconds since the port was opened to standard
 * output, or appends them to the file named by CP210X_LOG. */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>

#define MAX_HANDLES 16
#define INVALID_HANDLE_VALUE ((intptr_t) -1)
#define CP210x_SUCCESS 0x00
#define CP210x_INVALID_HANDLE 0x01

/* Handle h is m_ports[h - 1]. */
static struct {
	int open;
	char name[32];
	uint16_t latch;
	struct timespec opened;
} m_ports[MAX_HANDLES];
static pthread_mutex_t m_lock = PTHREAD_MUTEX_INITIALIZER;

static long elapsed_ms(const struct timespec *since)
{
	struct timespec now;
	clock_gettime(CLOCK_MONOTONIC, &now);
	return (now.tv_sec - since->tv_sec) * 1000 + (now.tv_nsec - since->tv_nsec) / 1000000;
}

static int has_dongle(const char *name)
{
	const char *list = getenv("CP210X_PORTS");
	size_t length = strlen(name);
	while (list != NULL && *list != '\0') {
		if (strncasecmp(list, name, length) == 0 && (list[length] == ',' || list[length] == '\0'))
			return 1;
		list = strchr(list, ',');
		if (list != NULL)
			list++;
	}
	return 0;
}

intptr_t CreateFile(const char *fileName, uint32_t access, uint32_t share, void *security,
		uint32_t creation, uint32_t flags, void *template)
{
	const char *name = (strncmp(fileName, "\\\\.\\", 4) == 0) ? fileName + 4 : fileName;
	intptr_t handle = INVALID_HANDLE_VALUE;
	if (strlen(name) >= sizeof m_ports[0].name || !has_dongle(name))
		return INVALID_HANDLE_VALUE;
	pthread_mutex_lock(&m_lock);
	for (int i = 0; i < MAX_HANDLES && handle == INVALID_HANDLE_VALUE; i++) {
		if (!m_ports[i].open) {
			m_ports[i].open = 1;
			strcpy(m_ports[i].name, name);
			m_ports[i].latch = 0;
			clock_gettime(CLOCK_MONOTONIC, &m_ports[i].opened);
			handle = i + 1;
		}
	}
	pthread_mutex_unlock(&m_lock);
	return handle;
}

int CloseHandle(intptr_t handle)
{
	int closed = 0;
	pthread_mutex_lock(&m_lock);
	if (handle >= 1 && handle <= MAX_HANDLES && m_ports[handle - 1].open) {
		m_ports[handle - 1].open = 0;
		closed = 1;
	}
	pthread_mutex_unlock(&m_lock);
	return closed;
}

int CP210xRT_WriteLatch(intptr_t handle, uint16_t mask, uint16_t latch)
{
	if (handle < 1 || handle > MAX_HANDLES)
		return CP210x_INVALID_HANDLE;
	pthread_mutex_lock(&m_lock);
	if (!m_ports[handle - 1].open) {
		pthread_mutex_unlock(&m_lock);
		return CP210x_INVALID_HANDLE;
	}
	m_ports[handle - 1].latch = (m_ports[handle - 1].latch & ~mask) | (latch & mask);
	const char *logName = getenv("CP210X_LOG");
	FILE *log = (logName != NULL) ? fopen(logName, "a") : stdout;
	if (log != NULL) {
		fprintf(log, "%s latch 0x%02X at %ld ms\n", m_ports[handle - 1].name,
				m_ports[handle - 1].latch, elapsed_ms(&m_ports[handle - 1].opened));
		if (log == stdout)
			fflush(log);
		else
			fclose(log);
	}
	pthread_mutex_unlock(&m_lock);
	return CP210x_SUCCESS;
}
