/*
 * Stand-in for Winsock's IrDA (ws2_32.dll) with one device in range: the target board.
 * Linux has no IrDA, so this library answers the Winsock calls that RkIrDAComm makes and plays
 * the board's side of the loader protocol:
 *   STX "0001RC,R," ETX SS EOT  ->  STX "0001RC,R," <model> ETX SS EOT
 *   STX "0001WU,W," ETX SS EOT  ->  STX "0001WU,W," ACK ETX SS EOT (NAK when SS is wrong),
 *                                   then "R" a second later, when the board's loader is ready
 *   ADDR (8 bytes), DATA and END (133 bytes)  ->  "A", or NAK when the frame's sum is not 0
 * On END the DATA frames' bytes go to the file named by TARGET_IMAGE (default target.bin).
 * Build: gcc -shared -fPIC -o libws2_32.so ws2_32.c -lpthread
 */
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define AF_IRDA 26
#define SOL_IRLMP 0xFF
#define IRLMP_ENUMDEVICES 0x10
#define SOL_SOCKET 0xFFFF
#define SO_RCVTIMEO 0x1006
#define WSAEAFNOSUPPORT 10047
#define WSAENOTCONN 10057
#define WSAETIMEDOUT 10060
#define WSAECONNREFUSED 10061
#define WSAEINVAL 10022
#define INVALID_SOCKET ((intptr_t)~0)

#define STX 0x02
#define ETX 0x03
#define EOT 0x04
#define ACK 0x06
#define NAK 0x15
#define FRAME_LEN 133
/* A reply comes back after the IrDA link's turnaround time, at most 10 ms, as from a real board. */
#define TURNAROUND_MS 10

static const unsigned char device_id[4] = { 0x52, 0x4B, 0x00, 0x01 };
static const char device_name[] = "TARGET";
/* The model that the board names: the MODEL_NAME setting's default. */
static const char model_name[] = "TARGET";

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t changed = PTHREAD_COND_INITIALIZER;
static __thread int last_error;
static intptr_t next_socket = 100;
static intptr_t link_socket = INVALID_SOCKET;
static int recv_timeout_ms;

/* The board: bytes received and not yet taken, the replies waiting, the image being loaded. */
static unsigned char input[4096];
static size_t input_len;
struct reply
{
	unsigned char data[64];
	size_t len;
	struct timespec due;
};
static struct reply replies[8];
static size_t reply_count;
static unsigned long image_address;
static unsigned char *image;
static size_t image_len;

static struct timespec after_ms(long ms)
{
	struct timespec t;
	clock_gettime(CLOCK_REALTIME, &t);
	t.tv_sec += ms / 1000;
	t.tv_nsec += (ms % 1000) * 1000000L;
	if (t.tv_nsec >= 1000000000L)
	{
		t.tv_sec++;
		t.tv_nsec -= 1000000000L;
	}
	return t;
}

static int before(struct timespec a, struct timespec b)
{
	return a.tv_sec < b.tv_sec || (a.tv_sec == b.tv_sec && a.tv_nsec < b.tv_nsec);
}

static void queue_reply(const void *data, size_t len, long delay_ms)
{
	if (reply_count < sizeof(replies) / sizeof(replies[0]))
	{
		memcpy(replies[reply_count].data, data, len);
		replies[reply_count].len = len;
		replies[reply_count].due = after_ms(delay_ms);
		reply_count++;
	}
}

/* FormMain.CalculateSum: the low byte of the negated sum of STX through ETX, as two hex digits. */
static void message_sum(const unsigned char *message, size_t len, char *sum)
{
	unsigned int total = 0;
	for (size_t i = 0; i < len; i++)
		total += message[i];
	sprintf(sum, "%02X", (unsigned char)(0u - total));
}

static void reply_message(const char *command, const char *body)
{
	unsigned char message[64];
	size_t len = (size_t)sprintf((char *)message, "%c%s%s%c", STX, command, body, ETX);
	message_sum(message, len, (char *)message + len);
	message[len + 2] = EOT;
	queue_reply(message, len + 3, TURNAROUND_MS);
}

static void write_image(void)
{
	const char *path = getenv("TARGET_IMAGE");
	if (path == NULL || *path == '\0')
		path = "target.bin";
	FILE *file = fopen(path, "wb");
	if (file != NULL)
	{
		fwrite(image, 1, image_len, file);
		fclose(file);
	}
	fprintf(stderr, "target: %zu bytes from address 0x%06lX written to %s\n", image_len, image_address, path);
}

/* Takes one message or frame from the front of input; 0 when more bytes are needed. */
static size_t take_message(void)
{
	static const unsigned char nak = NAK;
	if (input[0] == STX)
	{
		unsigned char *eot = memchr(input, EOT, input_len);
		if (eot == NULL)
			return 0;
		size_t len = (size_t)(eot - input) + 1;
		char sum[3];
		char command[32] = "";
		if (len >= 5 && input[len - 4] == ETX && len - 5 < sizeof(command))
		{
			memcpy(command, input + 1, len - 5);
			command[len - 5] = '\0';
		}
		message_sum(input, len >= 3 ? len - 3 : 0, sum);
		if (strcmp(command, "0001RC,R,") == 0)
		{
			reply_message(command, model_name);
		}
		else if (strcmp(command, "0001WU,W,") == 0)
		{
			int good = memcmp(input + len - 3, sum, 2) == 0;
			reply_message(command, good ? "\x06" : "\x15");
			if (good)
				queue_reply("R", 1, 1000);
		}
		return len;
	}

	static const char *const tags[] = { "ADDR", "DATA", "END " };
	for (int t = 0; t < 3; t++)
	{
		if (memcmp(input, tags[t], input_len < 4 ? input_len : 4) != 0)
			continue;
		size_t len = t == 0 ? 8 : FRAME_LEN;
		if (input_len < len)
			return 0;
		unsigned char total = 0;
		for (size_t i = 0; i < len; i++)
			total += input[i];
		if (total != 0)
		{
			queue_reply(&nak, 1, TURNAROUND_MS);
			return len;
		}
		if (t == 0)
		{
			image_address = ((unsigned long)input[4] << 16) | ((unsigned long)input[5] << 8) | input[6];
			image_len = 0;
		}
		else if (t == 1)
		{
			image = realloc(image, image_len + FRAME_LEN - 5);
			memcpy(image + image_len, input + 4, FRAME_LEN - 5);
			image_len += FRAME_LEN - 5;
		}
		else
		{
			write_image();
		}
		queue_reply("A", 1, TURNAROUND_MS);
		return len;
	}
	return 1;	/* not a message: drop the byte */
}

int WSAStartup(unsigned short version, unsigned char *data)
{
	memset(data, 0, 408);
	memcpy(data, &version, 2);
	memcpy(data + 2, &version, 2);
	return 0;
}

int WSAGetLastError(void)
{
	return last_error;
}

intptr_t socket(int af, int type, int protocol)
{
	(void)type;
	(void)protocol;
	if (af != AF_IRDA)
	{
		last_error = WSAEAFNOSUPPORT;
		return INVALID_SOCKET;
	}
	pthread_mutex_lock(&lock);
	intptr_t s = next_socket++;
	pthread_mutex_unlock(&lock);
	return s;
}

int getsockopt(intptr_t s, int level, int name, unsigned char *value, int *len)
{
	(void)s;
	if (level != SOL_IRLMP || name != IRLMP_ENUMDEVICES || *len < 4 + 29)
	{
		last_error = WSAEINVAL;
		return -1;
	}
	/* DEVICELIST with one IRDA_DEVICE_INFO: id[4], name[22], hints1, hints2, charset. */
	memset(value, 0, 4 + 29);
	value[0] = 1;
	memcpy(value + 4, device_id, 4);
	memcpy(value + 8, device_name, sizeof(device_name));
	*len = 4 + 29;
	return 0;
}

int setsockopt(intptr_t s, int level, int name, const unsigned char *value, int len)
{
	(void)s;
	if (level == SOL_SOCKET && name == SO_RCVTIMEO && len >= 4)
		memcpy(&recv_timeout_ms, value, 4);
	return 0;
}

/* SOCKADDR_IRDA: family (2 bytes), device id[4], service name[25]. A connect starts the board afresh. */
int connect(intptr_t s, const unsigned char *name, int len)
{
	unsigned short family;
	memcpy(&family, name, 2);
	if (len < 31 || family != AF_IRDA || memcmp(name + 2, device_id, 4) != 0
		|| strncmp((const char *)name + 6, "IrDA:IrCOMM", 25) != 0)
	{
		last_error = WSAECONNREFUSED;
		return -1;
	}
	pthread_mutex_lock(&lock);
	link_socket = s;
	input_len = 0;
	reply_count = 0;
	image_len = 0;
	pthread_cond_broadcast(&changed);
	pthread_mutex_unlock(&lock);
	return 0;
}

int send(intptr_t s, const unsigned char *data, int len, int flags)
{
	(void)flags;
	pthread_mutex_lock(&lock);
	if (s != link_socket || input_len + (size_t)len > sizeof(input))
	{
		pthread_mutex_unlock(&lock);
		last_error = WSAENOTCONN;
		return -1;
	}
	memcpy(input + input_len, data, (size_t)len);
	input_len += (size_t)len;
	size_t taken;
	while (input_len > 0 && (taken = take_message()) > 0)
	{
		input_len -= taken;
		memmove(input, input + taken, input_len);
	}
	pthread_cond_broadcast(&changed);
	pthread_mutex_unlock(&lock);
	return len;
}

/* One reply a call: it waits up to the receive timeout for the next reply that is due. */
int recv(intptr_t s, unsigned char *data, int len, int flags)
{
	(void)flags;
	pthread_mutex_lock(&lock);
	struct timespec deadline = after_ms(recv_timeout_ms);
	for (;;)
	{
		struct timespec now = after_ms(0);
		if (s != link_socket)
		{
			last_error = WSAENOTCONN;
			break;
		}
		if (reply_count > 0 && !before(now, replies[0].due))
		{
			size_t n = replies[0].len < (size_t)len ? replies[0].len : (size_t)len;
			memcpy(data, replies[0].data, n);
			reply_count--;
			memmove(replies, replies + 1, reply_count * sizeof(replies[0]));
			pthread_mutex_unlock(&lock);
			return (int)n;
		}
		if (recv_timeout_ms > 0 && !before(now, deadline))
		{
			last_error = WSAETIMEDOUT;
			break;
		}
		struct timespec wake = deadline;
		if (recv_timeout_ms <= 0)
			wake = after_ms(1000);
		if (reply_count > 0 && before(replies[0].due, wake))
			wake = replies[0].due;
		pthread_cond_timedwait(&changed, &lock, &wake);
	}
	pthread_mutex_unlock(&lock);
	return -1;
}

int closesocket(intptr_t s)
{
	pthread_mutex_lock(&lock);
	if (s == link_socket)
	{
		link_socket = INVALID_SOCKET;
		pthread_cond_broadcast(&changed);
	}
	pthread_mutex_unlock(&lock);
	return 0;
}
