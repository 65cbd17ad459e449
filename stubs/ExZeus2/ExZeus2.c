/* Stands in for the native plug-in ExZeus2 (libExZeus2.so, [DllImport("ExZeus2")] in src/Assets/Scripts/NativeCalls.cs). */

#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdint.h>
#include <math.h>

/* ------------------------------------------------------------------ */
/* Data download (PongScript.Update): the store's copy is the file    */
/* EXZEUS2_OBB names (the player's --obb); each call copies its next  */
/* chunk into the data folder, under its name, and answers 0x40000000 */
/* (Pong mode) | bytes copied x 10000 / size; once the data folder    */
/* holds it all, or with no EXZEUS2_OBB, nothing is left to download, */
/* so -1 (the loader moves on to scene 1)                             */
/* ------------------------------------------------------------------ */

#define OBB_CHUNK     1024        /* a call a frame: 300 KB in 5 s */

int obbDownloadTask(int x)
{
	const char *obb = getenv("EXZEUS2_OBB");
	const char *dir = getenv("EXZEUS2_DATA");
	const char *name;
	char path[4096];
	unsigned char chunk[OBB_CHUNK];
	FILE *src, *dst;
	long size, done;
	int state = -1;

	(void)x;
	if (obb == NULL || obb[0] == 0)
		return -1;
	if (dir == NULL || dir[0] == 0)
		dir = ".";
	name = strrchr(obb, '/');
	snprintf(path, sizeof(path), "%s/%s", dir, name != NULL ? name + 1 : obb);
	src = fopen(obb, "rb");
	if (src == NULL)
		return -1;
	dst = fopen(path, "ab");
	if (dst == NULL)
	{
		fclose(src);
		return -1;
	}
	fseek(src, 0, SEEK_END);
	size = ftell(src);
	fseek(dst, 0, SEEK_END);
	done = ftell(dst);
	if (done < size)
	{
		fseek(src, done, SEEK_SET);
		done += (long)fwrite(chunk, 1, fread(chunk, 1, OBB_CHUNK, src), dst);
		state = 0x40000000 | (int)((long long)done * 10000 / size);
	}
	fclose(src);
	fclose(dst);
	return state;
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

/* Level path map (level scripts, read by MovementPath.Read):          */
/*   int32 numPathPoints, then per point 15 doubles LE: planeCenter xyz, */
/*   localToWorldRotation xyzw, worldToLocalRotation xyzw, radiusX,    */
/*   radiusY, percentage (0..1), distanceOnPath.                       */
/* The real paths are missing art: each level's path runs through a    */
/* few waypoints (x, y, z, percentage of the level there): a straight  */
/* line along +z, or, where a level places its ground zones and boss   */
/* away from that line, through them (object tables, GameScript).      */
/* ------------------------------------------------------------------ */

#define PATH_POINTS   33          /* 4 + 33 * 120 = 3964 bytes: fits level 0's 4096-byte buffer */
#define PATH_RADIUS_X 600.0
#define PATH_RADIUS_Y 400.0
#define H             PATH_RADIUS_Y   /* one radiusY above the ground */
#define ROOF_RADIUS_X 250.0       /* a stretch along a roof (level 1's zones) keeps within the roof's width */

/* Level 0 (space) holds level0script's corridor segments (the last at z = 33970).                         */
static const double Level0Way[][4] = { { 0, 0, 0, 0 }, { 0, 0, 36000, 1 } };
/* Level 1 (the city) places its two roof-top ground zones (GameScript.Level1's SetFakeY boxes, roofs at    */
/* y 1007, zones 183-188 and 657-662, paced as the level, 90 units a thousandth) and its boss (53968, 533, 57856), */
/* one radiusY above roofs and ground. */
static const double Level1Way[][4] = {
	{     0.0,  400.0,     0.0, 0.000 },
	{  7682.0, 1407.0, 18830.0, 0.1825 },
	{  7682.0, 1407.0, 19290.0, 0.1876 },
	{ 20000.0,  400.0, 22000.0, 0.300 },
	{ 30000.0,  400.0, 25000.0, 0.550 },
	{ 35536.0, 1407.0, 27300.0, 0.6565 },
	{ 35536.0, 1407.0, 27760.0, 0.6616 },
	{ 45000.0,  400.0, 40000.0, 0.760 },
	{ 53968.0,  400.0, 56656.0, 1.000 },
};

/* Level 2 (snow field) and level 3 (desert) likewise: their ground zones (GameScript.Level2/Level3's SetGroundZone, */
/* near the rolling barrels of their object tables) and their boss (Almas at (34806, 24, 25621), level 3's at      */
/* (-485, 142, 55026)).                                                                                            */
static const double Level2Way[][4] = {
	{     0.0,  400.0,     0.0, 0.000 },
	{  1500.0,  400.0,  2800.0, 0.060 },
	{  6000.0,  400.0,  1950.0, 0.160 },
	{  6900.0,  400.0,  1850.0, 0.183 },
	{ 19500.0,  400.0,   800.0, 0.450 },
	{ 20300.0,  400.0,  7000.0, 0.590 },
	{ 20400.0,  400.0,  8000.0, 0.615 },
	{ 23370.0,  400.0, 14266.0, 0.770 },
	{ 28390.0,  400.0, 19647.0, 0.900 },
	{ 34806.0,  400.0, 25621.0, 1.000 },
};

static const double Level3Way[][4] = {
	{     0.0,  400.0,     0.0, 0.000 },
	{     0.0,  400.0, 10000.0, 0.140 },
	{ -2000.0,  400.0, 20000.0, 0.290 },
	{ -2300.0,  400.0, 23500.0, 0.341 },
	{ -3000.0,  400.0, 33000.0, 0.500 },
	{  6500.0,  400.0, 39000.0, 0.654 },
	{  7700.0,  400.0, 40000.0, 0.680 },
	{ 12200.0,  400.0, 43500.0, 0.789 },
	{ 12000.0,  400.0, 44500.0, 0.806 },
	{  8000.0,  400.0, 49000.0, 0.900 },
	{  -485.0,  400.0, 55026.0, 1.000 },
};
/* Level 4: from the origin (LevelPathManager.UpdatePathData measures its first step from there), where its */
/* object table's objects gather, 5 % (their 4000 units of sight) after they appear, through the two turret */
/* platforms (GameScript.Level4's SetFakeY, zones 470-474 and 634-637) to Drakein at (-21353, 32449).       */
static const double Level4Way[][4] = { { 0, H, 0, 0 }, { -46, H, 4550, 0.123 }, { 2650, H, 12196, 0.233 },
	{ 4067, H, 18718, 0.325 }, { 4305, H, 25564, 0.418 }, { 3902, H, 29135, 0.472 }, { 3066, H, 33352, 0.526 },
	{ 3315, H, 37214, 0.578 }, { 416, H, 40023, 0.635 }, { -6237, H, 42232, 0.730 }, { -12778, H, 39489, 0.828 },
	{ -18013, H, 35684, 0.915 }, { -21353, H, 32449, 0.980 }, { -22300, H, 31400, 1 } };
/* Level 5: straight along +z as its object table (about 4000 units per 5 %), then to Exteros at (10961, 70758). */
static const double Level5Way[][4] = { { 0, H, 0, 0 }, { 0, H, 64000, 0.8 }, { 5000, H, 69500, 0.8975 },
	{ 10961, H, 70758, 0.995 }, { 11400, H, 70850, 1 } };
static const double (*const PathWay[6])[4] = { Level0Way, Level1Way, Level2Way, Level3Way, Level4Way, Level5Way };
static const int PathWayCount[6] = { 2, 9, 10, 11, 14, 5 };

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

/* One path point: centre, facing dir (yaw and pitch, as Quaternion.LookRotation), radii, percentage, distance. */
static unsigned char *write_point(unsigned char *p, double x, double y, double z, double dx, double dy, double dz, double perc, double dist, double rx)
{
	double h = sqrt(dx * dx + dz * dz), yaw = atan2(dx, dz), pitch = -atan2(dy, h);
	double cy = cos(yaw / 2), sy = sin(yaw / 2), cp = cos(pitch / 2), sp = sin(pitch / 2);
	double qx = cy * sp, qy = sy * cp, qz = -sy * sp, qw = cy * cp;   /* yaw about y, then pitch about x */

	p = write_double(p, x);                 /* planeCenter */
	p = write_double(p, y);
	p = write_double(p, z);
	p = write_double(p, qx);                /* localToWorldRotation */
	p = write_double(p, qy);
	p = write_double(p, qz);
	p = write_double(p, qw);
	p = write_double(p, -qx);               /* worldToLocalRotation: its inverse */
	p = write_double(p, -qy);
	p = write_double(p, -qz);
	p = write_double(p, qw);
	p = write_double(p, rx);
	p = write_double(p, PATH_RADIUS_Y);
	p = write_double(p, perc);
	return write_double(p, dist);
}

/* Returns the number of path points written (0 for an unknown level): the waypoints themselves (a ground */
/* zone's stretch is exact) and points evenly spread between them, at most PATH_POINTS, each facing along  */
/* its segment, the path turning in the last 50 units before a waypoint.                                   */
int InitHeroEnergy(int level, unsigned char *ptr)
{
	unsigned char *p = ptr;
	const double (*w)[4];
	double len[16], total = 0, dist = 0, t;
	int pieces[16], i, j, k, n, count = 1;

	if (level < 0 || level > 5 || ptr == NULL)
		return 0;
	w = PathWay[level];
	n = PathWayCount[level];
	for (i = 1; i < n; i++)
	{
		len[i - 1] = sqrt(pow(w[i][0] - w[i - 1][0], 2) + pow(w[i][1] - w[i - 1][1], 2) + pow(w[i][2] - w[i - 1][2], 2));
		total += len[i - 1];
	}
	for (k = 0; k < n - 1; k++)
	{
		pieces[k] = 1 + (int)(len[k] / total * (PATH_POINTS - 2 * n + 2));
		count += pieces[k] + (k < n - 2);
	}

	write_u32(p, count);
	p += 4;
	for (k = 0; k < n - 1; k++)
	{
		for (j = 0; j <= pieces[k]; j++)   /* a turn: a point just before it still faces along the segment; the end */
		{
			t = (double)j / pieces[k];
			if (j == pieces[k] && k < n - 2)
				t = 1.0 - 50.0 / len[k];
			else if (j == pieces[k])
				t = 1.0;
			p = write_point(p, w[k][0] + t * (w[k + 1][0] - w[k][0]), w[k][1] + t * (w[k + 1][1] - w[k][1]), w[k][2] + t * (w[k + 1][2] - w[k][2]),
				w[k + 1][0] - w[k][0], w[k + 1][1] - w[k][1], w[k + 1][2] - w[k][2], w[k][3] + t * (w[k + 1][3] - w[k][3]), dist + t * len[k],
				w[k][1] > H && w[k][1] == w[k + 1][1] ? ROOF_RADIUS_X : PATH_RADIUS_X);
		}
		dist += len[k];
	}
	return count;
}
