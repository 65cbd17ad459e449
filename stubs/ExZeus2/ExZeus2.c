/* Stands in for the native plug-in ExZeus2 (libExZeus2.so, [DllImport("ExZeus2")] in src/Assets/Scripts/NativeCalls.cs). */

#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdint.h>
#include <math.h>

/* ------------------------------------------------------------------ */
/* Data download (PongScript.Update): the game's data is installed,   */
/* nothing is left to download, so -1 (the loader moves on to scene 1) */
/* ------------------------------------------------------------------ */

int obbDownloadTask(int x)
{
	(void)x;
	return -1;
}

/* ------------------------------------------------------------------ */
/* World highscore server (NetScript), kept in a file, no network.    */
/* Table layout (1600 bytes, as NetScript.CompactToScore_sub reads):  */
/*   100 x { uint32 score LE, uint32 rank|robot<<5|level<<8|country<<14 } */
/*   100 x { 8 name bytes: 6 letters ('_' for space), '_', 0 }        */
/* An entry of zeros is empty (score 0, name of spaces).              */
/* ------------------------------------------------------------------ */

#define NB_SCORES     100
#define TABLE_SIZE    1600
#define ENTRY_SIZE    16
#define NOT_RANKED    1000
#define TABLE_FILE    "world_highscores.bin"

static int NetTask = -1;          /* SetNetworkTask: 0 download, 1 submit, -1 none */
static int NetPolls = 0;          /* HighscoreTask polls since the task was set */
static int NetState = -1;         /* 0 busy, 1 done, -1 failed / no task */
static unsigned char NetParams[TABLE_SIZE];
static int NetParamsLen = 0;
static unsigned char NetResult[4 + TABLE_SIZE];
static int NetResultLen = 0;

static void table_path(char *path, size_t size)
{
	const char *dir = getenv("EXZEUS2_DATA");

	if (dir == NULL || dir[0] == 0)
		dir = ".";
	snprintf(path, size, "%s/%s", dir, TABLE_FILE);
}

static void load_table(unsigned char *table)
{
	char path[4096];
	FILE *f;

	memset(table, 0, TABLE_SIZE);
	table_path(path, sizeof(path));
	f = fopen(path, "rb");
	if (f == NULL)
		return;
	if (fread(table, 1, TABLE_SIZE, f) != TABLE_SIZE)
		memset(table, 0, TABLE_SIZE);
	fclose(f);
}

static int save_table(const unsigned char *table)
{
	char path[4096];
	FILE *f;
	int ok;

	table_path(path, sizeof(path));
	f = fopen(path, "wb");
	if (f == NULL)
		return 0;
	ok = fwrite(table, 1, TABLE_SIZE, f) == TABLE_SIZE;
	if (fclose(f) != 0)
		ok = 0;
	return ok;
}

static uint32_t read_u32(const unsigned char *p)
{
	return (uint32_t)p[0] | ((uint32_t)p[1] << 8) | ((uint32_t)p[2] << 16) | ((uint32_t)p[3] << 24);
}

static void write_u32(unsigned char *p, uint32_t n)
{
	p[0] = (unsigned char)n;
	p[1] = (unsigned char)(n >> 8);
	p[2] = (unsigned char)(n >> 16);
	p[3] = (unsigned char)(n >> 24);
}

/* Ranks the 16-byte entry (score, packed info, 8 name bytes) into the table, */
/* as NameScript.CheckHeroMadeScore does: first place whose score it reaches. */
static uint32_t rank_entry(unsigned char *table, const unsigned char *entry)
{
	uint32_t score = read_u32(entry);
	unsigned char *scores = table;
	unsigned char *names = table + NB_SCORES * 8;
	int pos;

	for (pos = 0; pos < NB_SCORES; pos++)
		if (score >= read_u32(scores + pos * 8))
			break;
	if (pos == NB_SCORES)
		return NOT_RANKED;

	memmove(scores + (pos + 1) * 8, scores + pos * 8, (NB_SCORES - 1 - pos) * 8);
	memmove(names + (pos + 1) * 8, names + pos * 8, (NB_SCORES - 1 - pos) * 8);
	memcpy(scores + pos * 8, entry, 8);
	memcpy(names + pos * 8, entry + 8, 8);
	return (uint32_t)pos;
}

static int run_task(void)
{
	unsigned char table[TABLE_SIZE];

	load_table(table);
	if (NetTask == 0)
	{
		/* download: the world table (the local copy sent with it is not needed) */
		memcpy(NetResult, table, TABLE_SIZE);
		NetResultLen = TABLE_SIZE;
		return 1;
	}
	if (NetTask == 1)
	{
		uint32_t pos;

		if (NetParamsLen != ENTRY_SIZE)
			return -1;
		pos = rank_entry(table, NetParams);
		if (pos != NOT_RANKED && !save_table(table))
			return -1;
		write_u32(NetResult, pos);
		memcpy(NetResult + 4, table, TABLE_SIZE);
		NetResultLen = 4 + TABLE_SIZE;
		return 1;
	}
	return -1;
}

void SetNetworkTask(int x)
{
	NetTask = x;
	NetPolls = 0;
	NetState = 0;
	NetParamsLen = 0;
	NetResultLen = 0;
}

void SetNetworkParams(int len, const unsigned char *ptr)
{
	if (len < 0 || ptr == NULL)
		len = 0;
	if (len > TABLE_SIZE)
		len = TABLE_SIZE;
	if (len > 0)
		memcpy(NetParams, ptr, (size_t)len);
	NetParamsLen = len;
}

/* Polled each frame by NetScript.update_net: 0 while busy, 1 when the result */
/* is ready, -1 on failure (NetScript then offers to retry). The first poll    */
/* answers busy, as a real request would; the second one does the work.       */
int HighscoreTask(int x)
{
	(void)x;
	if (NetState == 0)
	{
		if (NetPolls++ == 0)
			return 0;
		NetState = run_task();
	}
	return NetState;
}

/* Copies the result: task 0 the table (1600 bytes), task 1 the position   */
/* (uint32 LE, 0-based, 1000 when not ranked) then the table (1604 bytes). */
int HighscoreTaskResult(unsigned char *ptr)
{
	if (NetState != 1 || ptr == NULL)
		return 0;
	memcpy(ptr, NetResult, (size_t)NetResultLen);
	return NetResultLen;
}

/* ------------------------------------------------------------------ */
/* Level path map (level scripts, read by MovementPath.Read):          */
/*   int32 numPathPoints, then per point 15 doubles LE: planeCenter xyz, */
/*   localToWorldRotation xyzw, worldToLocalRotation xyzw, radiusX,    */
/*   radiusY, percentage (0..1), distanceOnPath.                       */
/* The real paths are missing art: each level gets a straight path    */
/* along +z from the origin, long enough for its progression 0..1000, */
/* or, where a level places its scenery and boss away from that line, */
/* a path through waypoints read from its object table (ground zones)  */
/* to its boss (GameScript.CreateBoss).                                */
/* ------------------------------------------------------------------ */

#define PATH_POINTS   33          /* 4 + 33 * 120 = 3964 bytes: fits level 0's 4096-byte buffer */
#define PATH_RADIUS_X 600.0
#define PATH_RADIUS_Y 400.0

/* Lengths: level 0 holds level0script's corridor segments (the last at z = 33970); */
/* levels 1-5 about 4000 units per 5 % as in the level object tables (2, 3, 4).      */
static const double PathLength[6] = { 36000.0, 80000.0, 75000.0, 90000.0, 80000.0, 80000.0 };
/* Height of the path's centre: level 0 in space, the others one radiusY above the ground. */
static const double PathHeight[6] = { 0.0, PATH_RADIUS_Y, PATH_RADIUS_Y, PATH_RADIUS_Y, PATH_RADIUS_Y, PATH_RADIUS_Y };

/* Waypoints (x, z), evenly paced: level 2's ground zones about (6500, 1900) and (20300, 7500), */
/* boss Almas at (34806, 25621); level 3's about (6500, 39000) and (12300, 43800), boss at (-485, 55026). */
static const double Level2Way[][2] = { { 0, 0 }, { 1500, 2800 }, { 6500, 1900 }, { 19500, 800 }, { 20300, 7500 }, { 28000, 18500 }, { 34806, 25621 } };
static const double Level3Way[][2] = { { 0, 0 }, { 0, 10000 }, { -2000, 20000 }, { -3000, 33000 }, { 6500, 39000 }, { 12300, 43800 }, { 8000, 49000 }, { -485, 55026 } };
static const double (*const PathWay[6])[2] = { NULL, NULL, Level2Way, Level3Way, NULL, NULL };
static const int PathWayCount[6] = { 0, 0, 7, 8, 0, 0 };

static unsigned char *write_double(unsigned char *p, double d)
{
	uint64_t n;
	int i;

	memcpy(&n, &d, sizeof(n));
	for (i = 0; i < 8; i++)
	{
		*p++ = (unsigned char)n;
		n >>= 8;
	}
	return p;
}

/* Returns the number of path points written (0 for an unknown level). */
int InitHeroEnergy(int level, unsigned char *ptr)
{
	unsigned char *p = ptr;
	int i;

	if (level < 0 || level > 5 || ptr == NULL)
		return 0;

	double way[2][2] = { { 0, 0 }, { 0, 0 } };
	const double (*w)[2] = PathWay[level];
	int n = PathWayCount[level], k = 0;
	double total = 0, start = 0, seg, x, z, dx, dz, c, sh, ch;

	if (w == NULL)
	{
		way[1][1] = PathLength[level];
		w = (const double (*)[2])way;
		n = 2;
	}
	for (i = 1; i < n; i++)
		total += hypot(w[i][0] - w[i - 1][0], w[i][1] - w[i - 1][1]);

	write_u32(p, PATH_POINTS);
	p += 4;
	for (i = 0; i < PATH_POINTS; i++)
	{
		double perc = (double)i / (PATH_POINTS - 1);
		double dist = perc * total;

		/* the point at this distance along the waypoints, and its segment's heading */
		seg = hypot(w[k + 1][0] - w[k][0], w[k + 1][1] - w[k][1]);
		while (k < n - 2 && dist > start + seg)
		{
			start += seg;
			k++;
			seg = hypot(w[k + 1][0] - w[k][0], w[k + 1][1] - w[k][1]);
		}
		dx = (w[k + 1][0] - w[k][0]) / seg;
		dz = (w[k + 1][1] - w[k][1]) / seg;
		x = w[k][0] + dx * (dist - start);
		z = w[k][1] + dz * (dist - start);
		/* rotation about y taking +z to (dx, dz): half angle from cos = dz, sin = dx */
		c = dz;
		ch = sqrt((1.0 + c) / 2.0);
		sh = sqrt((1.0 - c) / 2.0);
		if (dx < 0)
			sh = -sh;

		p = write_double(p, x);                 /* planeCenter */
		p = write_double(p, PathHeight[level]);
		p = write_double(p, z);
		p = write_double(p, 0.0);               /* localToWorldRotation */
		p = write_double(p, sh);
		p = write_double(p, 0.0);
		p = write_double(p, ch);
		p = write_double(p, 0.0);               /* worldToLocalRotation: its inverse */
		p = write_double(p, -sh);
		p = write_double(p, 0.0);
		p = write_double(p, ch);
		p = write_double(p, PATH_RADIUS_X);
		p = write_double(p, PATH_RADIUS_Y);
		p = write_double(p, perc);
		p = write_double(p, dist);
	}
	return PATH_POINTS;
}
