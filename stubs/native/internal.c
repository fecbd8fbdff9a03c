/* Stand-in for the native code that [DllImport("__Internal")] binds to: the Apptentive SDK
 * (feedback and engagement events), NDSCore (the server SDK's native start) and SaveMediaToAlbum
 * (saves an image into the photo album). Built into lib__Internal.so beside the assemblies.
 * The SDK calls print what the native SDK would do. _SaveImagetoAlbum writes the bytes it is given
 * to a new file image_<n>.png in the album folder: the one Host_SetAlbumDir gave, else $ALBUM_DIR, or
 * "./album" when neither is set. */
#include <stdio.h>
#include <stdlib.h>
#include <sys/stat.h>
#include <unistd.h>

void Apptentive_Initialize(const char *app_api_key)
{
	printf("Apptentive: initialize with API key %s\n", app_api_key);
	fflush(stdout);
}

void Apptentive_PresentMessageCenter(void)
{
	printf("Apptentive: would present the message center\n");
	fflush(stdout);
}

void Apptentive_Engage(const char *event_name)
{
	printf("Apptentive: engage event \"%s\"\n", event_name);
	fflush(stdout);
}

void NDSCORE_Initialize(const char *application_id, const char *client_key)
{
	printf("NDSCore: initialize application %s\n", application_id);
	fflush(stdout);
}

static char album_dir[4096];

/* The host's setter for the album folder (NULL or "" goes back to $ALBUM_DIR or ./album). */
void Host_SetAlbumDir(const char *dir)
{
	snprintf(album_dir, sizeof album_dir, "%s", dir == NULL ? "" : dir);
}

void _SaveImagetoAlbum(const void *bytes, int length)
{
	const char *dir = album_dir[0] != '\0' ? album_dir : getenv("ALBUM_DIR");
	char path[4096];
	FILE *file;
	int n;

	if (dir == NULL || dir[0] == '\0')
		dir = "./album";
	mkdir(dir, 0777);
	for (n = 1; ; n++) {
		snprintf(path, sizeof path, "%s/image_%d.png", dir, n);
		if (access(path, F_OK) != 0)
			break;
	}
	file = fopen(path, "wb");
	if (file == NULL) {
		printf("SaveMediaToAlbum: could not write %s\n", path);
		fflush(stdout);
		return;
	}
	fwrite(bytes, 1, (size_t)length, file);
	fclose(file);
	printf("SaveMediaToAlbum: saved %d bytes to %s\n", length, path);
	fflush(stdout);
}
