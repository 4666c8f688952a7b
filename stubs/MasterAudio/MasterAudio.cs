// Stand-in for the MasterAudio asset's DarkTonic.MasterAudio.MasterAudio, the audio device: it plays
// nothing and prints one "[audio] ..." line per request.
using System;

namespace DarkTonic.MasterAudio
{
    public static class MasterAudio
    {
        static string playlist;

        static void Playlist(string what)
        {
            Console.WriteLine("[audio] " + (playlist ?? "playlist") + " " + what);
        }

        public static void PlaySoundAndForget(string soundGroupName)
        {
            Console.WriteLine("[audio] play " + soundGroupName);
        }

        public static void StartPlaylist(string playlistName)
        {
            playlist = playlistName;
            Playlist("start");
        }

        public static void StopPlaylist()
        {
            Playlist("stop");
        }

        public static void PausePlaylist()
        {
            Playlist("pause");
        }

        public static void UnpausePlaylist()
        {
            Playlist("resume");
        }
    }
}
