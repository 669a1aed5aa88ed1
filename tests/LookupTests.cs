/*
 * Drives JSONDecoder and AudioManager against the local web host, with handlers for the decoder's
 * static missing-track and failed-load events subscribed in the constructor and removed in
 * Dispose. Each test builds its own objects and steps the engine so their start-up runs. It then
 * calls a load and steps again before asserting on the decoder's fields, the counted events, or
 * the file and player state left behind.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Example;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The song lookup and preview download through JSONDecoder and AudioManager, on the web stand-in.</summary>
    public class LookupTests : SceneTest
    {
        /// <summary>
        /// Counts of OnTrackIDNotExist and OnJSONFailedToLoad raised during one test; each test
        /// instance starts them at zero.
        /// </summary>
        int _notExist, _failed;

        public LookupTests()
        {
            JSONDecoder.OnTrackIDNotExist += TrackIDNotExist;
            JSONDecoder.OnJSONFailedToLoad += JSONFailedToLoad;
        }

        /// <summary>
        /// The events are static, so the handlers must come off here or they would keep counting
        /// during later tests.
        /// </summary>
        public override void Dispose()
        {
            JSONDecoder.OnTrackIDNotExist -= TrackIDNotExist;
            JSONDecoder.OnJSONFailedToLoad -= JSONFailedToLoad;
            base.Dispose();
        }

        void TrackIDNotExist() { _notExist++; }

        void JSONFailedToLoad() { _failed++; }

        static T Add<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }

        /// <summary>
        /// Creates the decoder with a timeout of 10 and runs one frame so it is set up before
        /// LoadJSON is called.
        /// </summary>
        static JSONDecoder Decoder()
        {
            var decoder = Add<JSONDecoder>("JSONDecoder");
            decoder.LoadTimeOut = 10;
            Engine.Step();
            return decoder;
        }

        [Fact] // G4: the track is looked up
        public void LoadJSONGivesTheCatalogueSong()
        {
            var decoder = Decoder();
            decoder.LoadJSON("https://itunes.apple.com/lookup?id=1004");
            Engine.Step();

            Assert.True(decoder.IsJSONDecoded);
            Assert.Equal("Sugar Static", decoder.SongTitle);
            Assert.Equal("Kit Marlow", decoder.SongArtist);
            Assert.Equal(Host.Web.Url + "/preview/1004.m4a", decoder.SongPreviewUrl);
            Assert.Equal(Host.Web.Url + "/artwork/1004.png", decoder.SongThumbnailUrl);
            Assert.Equal(Host.Web.Url + "/track/1004", decoder.ITunesInfoUrl);
        }

        [Fact] // G4: an unknown id and a track without preview are missing tracks; no answer is a failed load
        public void LookupFailuresRaiseTheirEvents()
        {
            var decoder = Decoder();
            // By the test's rule, 1999 is an unknown id and 1011 a track without preview; each
            // must raise the missing-track event and neither the failed-load one.
            foreach (var id in new[] { "1999", "1011" })
            {
                decoder.LoadJSON("https://itunes.apple.com/lookup?id=" + id);
                Engine.Step();
                Assert.False(decoder.IsTrackIDExist);
            }
            Assert.Equal(2, _notExist);
            Assert.Equal(0, _failed);

            // Binding to port 0 lets the system pick a free port, and stopping the listener leaves
            // nothing on it, so the lookup gets no answer and counts as a failed load.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            decoder.LoadJSON("http://127.0.0.1:" + port + "/lookup?id=1004");
            Engine.Step();

            Assert.Equal(1, _failed);
            Assert.Equal(2, _notExist);
            Assert.True(decoder.IsJSONFailedToLoad);
            Assert.False(decoder.IsJSONDecoded);
        }

        [Fact] // G4: the preview is downloaded to persistentDataPath/NN.m4a and played
        public void LoadAudioWritesThePreviewAndPlaysIt()
        {
            Decoder();
            var quiz = Add<QuizManager>("QuizManager");
            quiz.LoadingBar = Add<Image>("LoadingBar");
            quiz.enabled = false; // only its loading bar is on this path
            Add<ITunesInfoManager>("ITunesInfoManager"); // in the scene before the load, so its Start does not clear the song added
            var audio = Add<AudioManager>("AudioManager");
            audio.mediaPlayer = Add<MediaPlayerCtrl>("MediaPlayer");
            Engine.Step();

            int loaded = 0;
            UnityAction onLoaded = () => loaded++;
            AudioManager.OnAudioLoaded += onLoaded;
            try
            {
                // Index 3 names the saved file 03.m4a in persistentDataPath; Run(0.2f) gives the
                // download time to finish and raise OnAudioLoaded.
                audio.LoadAudio("1004", 3);
                Engine.Run(0.2f);
            }
            finally
            {
                // Removed in finally because OnAudioLoaded is static and would otherwise keep this
                // lambda counting across tests.
                AudioManager.OnAudioLoaded -= onLoaded;
            }

            Assert.Equal(1, loaded);
            Assert.False(AudioManager.IsLoadingAudio);
            // The written file must match, byte for byte, the preview the web host serves from the
            // Web folder.
            Assert.Equal(File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Web", "preview.m4a")),
                File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "03.m4a")));

            // Playing by the same index opens 03.m4a, which the player logs as it starts.
            audio.PlayQuizPlayer(3);
            Engine.Step();
            Assert.Equal(MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING, audio.mediaPlayer.GetCurrentState());
            Assert.True(Logged("MediaPlayerCtrl: playing 03.m4a"));
            Assert.Empty(Errors());
        }
    }
}
