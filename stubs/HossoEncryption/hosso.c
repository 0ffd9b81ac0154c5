/*
 * Stand-in for the native HossoEncryption library that SELDANOR.Encryption calls by DllImport
 * (hosso_encrypt, hosso_decrypt, hosso_free). It is the traffic encoding of the client and of the
 * game-server stand-in (stubs/GameServer): a reversible, seeded encoding.
 *
 * Encoded form: seed (4 bytes, little endian), then each plain byte XORed with a keystream drawn
 * from the seed (xorshift32) and with the encoded byte before it. hosso_decrypt gives size 0 and a
 * null pointer when the input is too short.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#if defined(_WIN32)
#define HOSSO_EXPORT __declspec(dllexport)
#else
#define HOSSO_EXPORT __attribute__((visibility("default")))
#endif

/* Same layout as SELDANOR.Encryption.HossoResult (IntPtr data; int size). */
typedef struct {
	unsigned char *data;
	int size;
} HossoResult;

#define HOSSO_HEADER 4

static uint32_t next_key(uint32_t *state)
{
	uint32_t x = *state;
	x ^= x << 13;
	x ^= x >> 17;
	x ^= x << 5;
	*state = x;
	return x;
}

static void put32(unsigned char *p, uint32_t v)
{
	p[0] = (unsigned char)v;
	p[1] = (unsigned char)(v >> 8);
	p[2] = (unsigned char)(v >> 16);
	p[3] = (unsigned char)(v >> 24);
}

static uint32_t get32(const unsigned char *p)
{
	return (uint32_t)p[0] | ((uint32_t)p[1] << 8) | ((uint32_t)p[2] << 16) | ((uint32_t)p[3] << 24);
}

static uint32_t first_state(uint32_t seed)
{
	uint32_t s = seed ^ 0x9E3779B9u;
	return s != 0 ? s : 0x6D2B79F5u;
}

HOSSO_EXPORT void hosso_encrypt(const unsigned char *input, int inputSize, int seed, HossoResult *result)
{
	uint32_t state;
	unsigned char prev = 0;
	unsigned char *out;
	int i;

	result->data = NULL;
	result->size = 0;
	if (inputSize < 0 || (inputSize > 0 && input == NULL)) {
		return;
	}
	out = (unsigned char *)malloc((size_t)inputSize + HOSSO_HEADER);
	if (out == NULL) {
		return;
	}
	put32(out, (uint32_t)seed);
	state = first_state((uint32_t)seed);
	for (i = 0; i < inputSize; i++) {
		unsigned char c = (unsigned char)(input[i] ^ (unsigned char)next_key(&state) ^ prev);
		out[HOSSO_HEADER + i] = c;
		prev = c;
	}
	result->data = out;
	result->size = inputSize + HOSSO_HEADER;
}

HOSSO_EXPORT void hosso_decrypt(const unsigned char *input, int inputSize, HossoResult *result)
{
	uint32_t state;
	unsigned char prev = 0;
	unsigned char *out;
	int n, i;

	result->data = NULL;
	result->size = 0;
	if (input == NULL || inputSize < HOSSO_HEADER) {
		return;
	}
	n = inputSize - HOSSO_HEADER;
	out = (unsigned char *)malloc(n > 0 ? (size_t)n : 1);
	if (out == NULL) {
		return;
	}
	state = first_state(get32(input));
	for (i = 0; i < n; i++) {
		unsigned char c = input[HOSSO_HEADER + i];
		out[i] = (unsigned char)(c ^ (unsigned char)next_key(&state) ^ prev);
		prev = c;
	}
	result->data = out;
	result->size = n;
}

HOSSO_EXPORT void hosso_free(HossoResult *result)
{
	if (result == NULL) {
		return;
	}
	free(result->data);
	result->data = NULL;
	result->size = 0;
}
