/* Stand-in for the native network SDK u2netsdk (DllImport "u2netsdk" in U2NetSDKBridge.cs): only the entry points
   the game calls. A task loop is a thread with a send queue and a receive queue. An HTTP loop POSTs each queued
   request to http://host:port/... over a plain socket; a WebSocket loop keeps one ws://host:port/... connection
   (text frames out, binary frames in). No TLS. */
#define _GNU_SOURCE
#include <errno.h>
#include <netdb.h>
#include <poll.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/time.h>
#include <unistd.h>

typedef struct Task { struct Task *next; char guid[24]; const char *type; int ok; int64_t code; char *data, *body; int len; } Task;
typedef struct Loop {
    struct Loop *next; char name[64], url[2048], cur[2048];
    int ws, active, state, gen; /* state: 0 closed, 1 connecting or open */
    Task *send, *recv; pthread_mutex_t mu; pthread_cond_t cv;
} Loop;

static Loop *loops; /* loops of a destroyed session are unlinked, never freed: their threads end by themselves */
static pthread_mutex_t loopsMu = PTHREAD_MUTEX_INITIALIZER;
static int serial;
static const char *DATA = "OT_WsRecvRST";

static Loop *find(const char *name) {
    pthread_mutex_lock(&loopsMu);
    Loop *l = loops;
    while (l && strcmp(l->name, name)) l = l->next;
    pthread_mutex_unlock(&loopsMu);
    return l;
}

static Task *task(const char *type, int ok, const char *data, int len) {
    Task *t = calloc(1, sizeof(Task));
    snprintf(t->guid, sizeof t->guid, "u2-%d", __sync_add_and_fetch(&serial, 1));
    t->type = type; t->ok = ok; t->len = len;
    t->data = malloc(len + 1); memcpy(t->data, data, len); t->data[len] = 0;
    return t;
}

static void push(Task **q, Task *t) { while (*q) q = &(*q)->next; t->next = NULL; *q = t; }
static void freeTask(Task *t) { free(t->data); free(t->body); free(t); }
static void drop(Task **q, int dataOnly) { /* all tasks, or only the received data frames */
    while (*q) {
        Task *t = *q;
        if (dataOnly && t->type != DATA) { q = &t->next; continue; }
        *q = t->next; freeTask(t);
    }
}

static int readn(int fd, void *p, size_t n) {
    for (size_t k = 0; k < n;) { ssize_t r = recv(fd, (char *)p + k, n - k, 0); if (r <= 0) return -1; k += r; }
    return 0;
}
static int writen(int fd, const void *p, size_t n) {
    for (size_t k = 0; k < n;) { ssize_t r = send(fd, (const char *)p + k, n - k, MSG_NOSIGNAL); if (r <= 0) return -1; k += r; }
    return 0;
}

/* Connects to the host:port of scheme://host[:port]/path; *path points at the path; -1 and err on failure. */
static int dial(const char *url, char *host, const char **path, char *err) {
    const char *s = strstr(url, "://");
    s = s ? s + 3 : url;
    size_t n = strcspn(s, "/");
    snprintf(host, 256, "%.*s", (int)n, s);
    *path = s[n] ? s + n : "/";
    char name[256], *colon;
    strcpy(name, host);
    const char *port = (colon = strrchr(name, ':')) ? (*colon = 0, colon + 1) : "80";
    struct addrinfo hints = { .ai_socktype = SOCK_STREAM }, *ai;
    int e = getaddrinfo(name, port, &hints, &ai);
    if (e) { snprintf(err, 256, "%s: %s", host, gai_strerror(e)); return -1; }
    int fd = -1;
    for (struct addrinfo *a = ai; a && fd < 0; a = a->ai_next)
        if ((fd = socket(a->ai_family, SOCK_STREAM, 0)) >= 0 && connect(fd, a->ai_addr, a->ai_addrlen)) {
            snprintf(err, 256, "connect %s: %s", host, strerror(errno));
            close(fd); fd = -1;
        }
    if (fd >= 0) {
        struct timeval tv = { 10, 0 };
        setsockopt(fd, SOL_SOCKET, SO_RCVTIMEO, &tv, sizeof tv);
        setsockopt(fd, SOL_SOCKET, SO_SNDTIMEO, &tv, sizeof tv);
    }
    freeaddrinfo(ai);
    return fd;
}

/* The request line of the path, with the bytes a URL cannot hold as they are percent-encoded. */
static char *target(const char *path) {
    char *o = malloc(strlen(path) * 3 + 1), *p = o;
    for (const unsigned char *c = (const unsigned char *)path; *c; c++)
        p += (*c <= 32 || *c >= 127 || strchr("\"<>\\^`{|}", *c)) ? sprintf(p, "%%%02X", *c) : (*p = *c, 1);
    *p = 0;
    return o;
}

/* POSTs t->data (the URL) with t->body; the task then holds the status code and the body, or ok=0 and an error. */
static void httpPost(Task *t) {
    char host[256], err[256] = "", *path = target("/"), *req = NULL, *buf = NULL;
    const char *p;
    size_t n = 0, cap = 0;
    int fd = dial(t->data, host, &p, err);
    if (fd >= 0) {
        free(path); path = target(p);
        size_t blen = strlen(t->body);
        int len = asprintf(&req, "POST %s HTTP/1.1\r\nHost: %s\r\nContent-Type: application/x-www-form-urlencoded\r\n"
                           "Content-Length: %zu\r\nConnection: close\r\n\r\n%s", path, host, blen, t->body);
        if (writen(fd, req, len)) snprintf(err, sizeof err, "send: %s", strerror(errno));
        else for (ssize_t r = 1; r > 0; n += r > 0 ? r : 0) {
            if (n + 4096 >= cap) buf = realloc(buf, cap = cap * 2 + 8192);
            r = recv(fd, buf + n, cap - n - 1, 0);
            if (r < 0) snprintf(err, sizeof err, "recv: %s", strerror(errno));
        }
        close(fd);
    }
    char *head = buf ? (buf[n] = 0, strstr(buf, "\r\n\r\n")) : NULL;
    free(t->data);
    if (!*err && head && sscanf(buf, "HTTP/%*s %lld", (long long *)&t->code) == 1) {
        char *body = head + 4, *end = buf + n, *o = body, *s = body, *e;
        *head = 0;
        if (strcasestr(buf, "transfer-encoding: chunked"))
            for (long k; s < end && (k = strtol(s, &e, 16)) > 0 && (s = strstr(e, "\r\n")) && s + 2 + k <= end; s += 4 + k, o += k)
                memmove(o, s + 2, k);
        else o = end;
        t->ok = 1; t->len = o - body;
        t->data = malloc(t->len + 1); memcpy(t->data, body, t->len); t->data[t->len] = 0;
    } else {
        if (!*err) snprintf(err, sizeof err, "bad reply from %s", host);
        t->data = strdup(err); t->len = strlen(err);
    }
    free(buf); free(req); free(path);
}

static void *httpMain(void *arg) {
    Loop *l = arg;
    pthread_mutex_lock(&l->mu);
    for (int gen = l->gen;;) {
        while (l->gen == gen && !l->send) pthread_cond_wait(&l->cv, &l->mu);
        if (l->gen != gen) break;
        Task *t = l->send;
        l->send = t->next;
        pthread_mutex_unlock(&l->mu);
        httpPost(t);
        pthread_mutex_lock(&l->mu);
        if (l->gen == gen) push(&l->recv, t); else freeTask(t);
    }
    pthread_mutex_unlock(&l->mu);
    return NULL;
}

static int wsSend(int fd, int op, const char *p, size_t n) {
    unsigned char *b = malloc(n + 14), *m;
    int k = 0;
    b[k++] = 0x80 | op;
    if (n < 126) b[k++] = 0x80 | n;
    else if (n < 65536) { b[k++] = 0x80 | 126; b[k++] = n >> 8; b[k++] = n; }
    else { b[k++] = 0x80 | 127; for (int i = 7; i >= 0; i--) b[k++] = (uint64_t)n >> (8 * i); }
    m = b + k;
    for (int i = 0; i < 4; i++) m[i] = rand();
    for (size_t i = 0; i < n; i++) m[4 + i] = p[i] ^ m[i & 3];
    int r = writen(fd, b, k + 4 + n);
    free(b);
    return r;
}

static unsigned char *wsRead(int fd, int *op, size_t *n) {
    unsigned char h[8], mask[4] = { 0 }, *p;
    if (readn(fd, h, 2)) return NULL;
    int masked = h[1] & 0x80;
    size_t len = h[1] & 127;
    *op = h[0] & 15;
    if (len == 126) { if (readn(fd, h, 2)) return NULL; len = h[0] << 8 | h[1]; }
    else if (len == 127) { if (readn(fd, h, 8)) return NULL; len = 0; for (int i = 0; i < 8; i++) len = len << 8 | h[i]; }
    if ((masked && readn(fd, mask, 4)) || !(p = malloc(len + 1))) return NULL;
    if (readn(fd, p, len)) { free(p); return NULL; }
    for (size_t i = 0; i < len; i++) p[i] ^= mask[i & 3];
    p[len] = 0; *n = len;
    return p;
}

/* Connects and shakes hands; -1 and err on failure. */
static int wsOpen(const char *url, char *err) {
    char host[256], key[25], *req, reply[1024];
    const char *path, *b64 = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";
    int fd = dial(url, host, &path, err), n = 0;
    if (fd < 0) return -1;
    unsigned char r[18] = { 0 };
    for (int i = 0; i < 16; i++) r[i] = rand();
    for (int i = 0; i < 6; i++) {
        unsigned v = r[3 * i] << 16 | r[3 * i + 1] << 8 | r[3 * i + 2];
        for (int j = 0; j < 4; j++) key[4 * i + j] = b64[v >> (18 - 6 * j) & 63];
    }
    key[22] = key[23] = '='; key[24] = 0;
    char *t = target(path);
    int len = asprintf(&req, "GET %s HTTP/1.1\r\nHost: %s\r\nUpgrade: websocket\r\nConnection: Upgrade\r\n"
                       "Sec-WebSocket-Key: %s\r\nSec-WebSocket-Version: 13\r\n\r\n", t, host, key);
    int bad = writen(fd, req, len);
    free(req); free(t);
    while (!bad && n < (int)sizeof reply - 1 && !(n >= 4 && !memcmp(reply + n - 4, "\r\n\r\n", 4)))
        bad = readn(fd, reply + n++, 1);
    reply[n] = 0;
    if (bad || strncmp(reply, "HTTP/1.1 101", 12)) {
        snprintf(err, 256, "handshake with %s: %.*s", host, (int)strcspn(reply, "\r\n"), bad ? "no reply" : reply);
        close(fd);
        return -1;
    }
    return fd;
}

static void *wsMain(void *arg) {
    Loop *l = arg;
    char url[2048], err[256] = "";
    pthread_mutex_lock(&l->mu);
    int gen = l->gen;
    strcpy(url, l->cur);
    pthread_mutex_unlock(&l->mu);
    int fd = wsOpen(url, err);
    pthread_mutex_lock(&l->mu);
    if (l->gen == gen) {
        if (fd < 0) l->state = 0;
        push(&l->recv, fd < 0 ? task("OT_WsConnectErrorRST", 0, err, strlen(err)) : task("OT_WsOpenRST", 1, "", 0));
    }
    pthread_mutex_unlock(&l->mu);
    while (fd >= 0) {
        pthread_mutex_lock(&l->mu);
        Task *out = l->gen == gen ? l->send : NULL;
        int mine = l->gen == gen;
        if (mine) l->send = NULL;
        pthread_mutex_unlock(&l->mu);
        if (!mine) { wsSend(fd, 8, "\x03\xe8", 2); break; } /* quit or run elsewhere: close by self */
        for (Task *t; (t = out); freeTask(t)) {
            out = t->next;
            if (!*err && wsSend(fd, t->ok ? 2 : 1, t->data, t->len)) snprintf(err, sizeof err, "send: %s", strerror(errno));
        }
        struct pollfd pf = { fd, POLLIN, 0 };
        int op = 0;
        size_t n = 0;
        unsigned char *p = !*err && poll(&pf, 1, 10) > 0 ? wsRead(fd, &op, &n) : NULL;
        if (!*err && pf.revents && !p) snprintf(err, sizeof err, "connection lost");
        if (p && op == 8) { snprintf(err, sizeof err, "%s", n > 2 ? (char *)p + 2 : "closed by server"); wsSend(fd, 8, (char *)p, n < 2 ? n : 2); }
        if (p && op == 9) wsSend(fd, 10, (char *)p, n);
        pthread_mutex_lock(&l->mu);
        if (p && (op == 1 || op == 2) && l->gen == gen) push(&l->recv, task(DATA, 1, (char *)p, n));
        if (*err && l->gen == gen) { l->state = 0; push(&l->recv, task("OT_WsCloseElseRST", 0, err, strlen(err))); }
        pthread_mutex_unlock(&l->mu);
        free(p);
        if (*err) break;
    }
    if (fd >= 0) close(fd);
    return NULL;
}

static void start(Loop *l, void *(*main)(void *)) {
    pthread_t t;
    pthread_create(&t, NULL, main, l);
    pthread_detach(t);
}

/* Ends a loop's thread and empties its queues (mu held); a WebSocket loop that was connecting or open says so. */
static void stop(Loop *l) {
    l->gen++; l->active = 0;
    drop(&l->send, 0); drop(&l->recv, 0);
    if (l->ws && l->state) push(&l->recv, task("OT_WsCloseSelfRST", 1, "", 0));
    l->state = 0;
    pthread_cond_broadcast(&l->cv);
}

int u2_init(const char *gameName) { return 0; }

int u2_destroy(void) {
    pthread_mutex_lock(&loopsMu);
    for (Loop *l = loops; l; l = l->next) { pthread_mutex_lock(&l->mu); stop(l); pthread_mutex_unlock(&l->mu); }
    loops = NULL;
    pthread_mutex_unlock(&loopsMu);
    return 0;
}

/* The game stops pumping the socket itself while paused (NetManager.OnApplicationPause); the loops keep on. */
int u2_pause(void) { return 0; }
int u2_resume(void) { return 0; }

int u2_createTaskLoop(const char *type, const char *name) {
    if (find(name)) return 0;
    Loop *l = calloc(1, sizeof(Loop));
    snprintf(l->name, sizeof l->name, "%s", name);
    l->ws = !strcmp(type, "OT_BridgeWsTaskLoop");
    pthread_mutex_init(&l->mu, NULL);
    pthread_cond_init(&l->cv, NULL);
    pthread_mutex_lock(&loopsMu);
    l->next = loops; loops = l;
    pthread_mutex_unlock(&loopsMu);
    return 0;
}

/* HTTP: starts the thread. WebSocket: connects to the URL set, unless already connecting or open to it; the
   old connection goes, and so do packets and sends still queued from it. */
int u2_runTaskLoop(const char *name) {
    Loop *l = find(name);
    if (!l) return -1;
    pthread_mutex_lock(&l->mu);
    if (l->ws ? !(l->state && !strcmp(l->cur, l->url)) : !l->active) {
        l->gen++; l->active = 1;
        if (l->ws) { drop(&l->recv, 1); drop(&l->send, 0); l->state = 1; strcpy(l->cur, l->url); }
        start(l, l->ws ? wsMain : httpMain);
    }
    pthread_mutex_unlock(&l->mu);
    return 0;
}

int u2_quitTaskLoop(const char *name) {
    Loop *l = find(name);
    if (!l) return -1;
    pthread_mutex_lock(&l->mu);
    stop(l);
    pthread_mutex_unlock(&l->mu);
    return 0;
}

int u2_isTaskLoopActive(const char *name) { Loop *l = find(name); return l && l->active; }

int u2_postHttpTask(const char *name, int httpType, const char *url, const char *content, char *out, int len) {
    Loop *l = find(name);
    if (!l) return -1;
    Task *t = task("", 0, url, strlen(url));
    t->body = strdup(content ? content : "");
    snprintf(out, len, "%s", t->guid);
    pthread_mutex_lock(&l->mu);
    push(&l->send, t);
    pthread_cond_signal(&l->cv);
    pthread_mutex_unlock(&l->mu);
    return 0;
}

int u2_setWebSocketUrl(const char *name, const char *url) {
    Loop *l = find(name);
    if (!l) return -1;
    pthread_mutex_lock(&l->mu);
    snprintf(l->url, sizeof l->url, "%s", url);
    pthread_mutex_unlock(&l->mu);
    return 0;
}

int u2_postWebSocketTask(const char *name, const char *content, int isBinary) {
    Loop *l = find(name);
    if (!l) return -1;
    pthread_mutex_lock(&l->mu);
    push(&l->send, task("", isBinary, content, strlen(content)));
    pthread_mutex_unlock(&l->mu);
    return 0;
}

/* The receive queue's task of that guid (NULL: its front task), read under the loop's lock by f. */
static int front(const char *name, const char *guid, int (*f)(Task *, void *, int), void *out, int len) {
    Loop *l = find(name);
    if (!l) return 0;
    pthread_mutex_lock(&l->mu);
    Task *t = l->recv;
    while (t && guid && strcmp(t->guid, guid)) t = t->next;
    int r = t ? f(t, out, len) : 0;
    pthread_mutex_unlock(&l->mu);
    return r;
}
static int getGuid(Task *t, void *out, int len) { return snprintf(out, len, "%s", t->guid); }
static int getType(Task *t, void *out, int len) { return snprintf(out, len, "%s", t->type); }
static int getOk(Task *t, void *out, int len) { return t->ok; }
static int getError(Task *t, void *out, int len) { return t->ok ? 0 : snprintf(out, len, "%s", t->data); }
static int getContent(Task *t, void *out, int len) { int n = t->len < len ? t->len : len; memcpy(out, t->data, n); return n; }
static int getCode(Task *t, void *out, int len) { *(int64_t *)out = t->code; return 1; }

int u2_frontHttpRecvTask(const char *name, char *out, int len) { *out = 0; return front(name, NULL, getGuid, out, len); }
int u2_frontHttpRecvTask_success(const char *name, const char *guid) { return front(name, guid, getOk, NULL, 0); }
int64_t u2_frontHttpRecvTask_resultCode(const char *name, const char *guid) { int64_t c = 0; front(name, guid, getCode, &c, 0); return c; }
int u2_frontHttpRecvTask_error(const char *name, const char *guid, char *out, int len) { *out = 0; return front(name, guid, getError, out, len); }
int u2_frontHttpRecvTask_content(const char *name, const char *guid, uint8_t *out, int len) { return front(name, guid, getContent, out, len); }
int u2_frontWebSocketRecvTask(const char *name, char *out, int len) { *out = 0; return front(name, NULL, getGuid, out, len); }
int u2_frontWebSocketRecvTask_type(const char *name, const char *guid, char *out, int len) { *out = 0; return front(name, guid, getType, out, len); }
int u2_frontWebSocketRecvTask_content(const char *name, const char *guid, uint8_t *out, int len) { return front(name, guid, getContent, out, len); }

int u2_popRecvTask(const char *name) {
    Loop *l = find(name);
    if (!l) return -1;
    pthread_mutex_lock(&l->mu);
    Task *t = l->recv;
    if (t) { l->recv = t->next; freeTask(t); }
    pthread_mutex_unlock(&l->mu);
    return 0;
}

int u2_getRecvTaskCount(const char *name) {
    Loop *l = find(name);
    int n = 0;
    if (!l) return 0;
    pthread_mutex_lock(&l->mu);
    for (Task *t = l->recv; t; t = t->next) n++;
    pthread_mutex_unlock(&l->mu);
    return n;
}
