// Stand-in for the video/audio player plugin (MediaPlayerCtrl): nothing is decoded or heard.
// Load(url) of a file:// URL whose file exists makes the player READY on its next Update, which
// then runs the OnReady handlers (a missing file gives ERROR); Play and Stop are logged.
using System.IO;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    public enum MEDIAPLAYER_STATE
    {
        NOT_READY,
        READY,
        END,
        PLAYING,
        PAUSED,
        STOPPED,
        ERROR
    }

    public delegate void VideoReady();
    public VideoReady OnReady;

    private MEDIAPLAYER_STATE _state = MEDIAPLAYER_STATE.NOT_READY;
    private string _path;
    private bool _preparing;
    private float _position;

    public void Load(string url)
    {
        _path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
        if (!File.Exists(_path) && _path.StartsWith("/") && File.Exists(_path.Substring(1)))
            _path = _path.Substring(1);
        _state = MEDIAPLAYER_STATE.NOT_READY;
        _position = 0f;
        _preparing = true;
    }

    public void UnLoad()
    {
        _path = null;
        _preparing = false;
        _state = MEDIAPLAYER_STATE.NOT_READY;
    }

    public void Play()
    {
        if (_state == MEDIAPLAYER_STATE.NOT_READY || _state == MEDIAPLAYER_STATE.ERROR)
            return;
        _state = MEDIAPLAYER_STATE.PLAYING;
        Debug.Log("MediaPlayerCtrl: playing " + Path.GetFileName(_path));
    }

    public void Stop()
    {
        if (_state != MEDIAPLAYER_STATE.PLAYING && _state != MEDIAPLAYER_STATE.PAUSED)
            return;
        _state = MEDIAPLAYER_STATE.STOPPED;
        _position = 0f;
        Debug.Log("MediaPlayerCtrl: stopped " + Path.GetFileName(_path));
    }

    public MEDIAPLAYER_STATE GetCurrentState()
    {
        return _state;
    }

    /// <summary>Milliseconds played since Play.</summary>
    public int GetSeekPosition()
    {
        return (int)(_position * 1000f);
    }

    private void Update()
    {
        if (_state == MEDIAPLAYER_STATE.PLAYING)
            _position += Time.deltaTime;
        if (!_preparing)
            return;
        _preparing = false;
        if (File.Exists(_path))
        {
            _state = MEDIAPLAYER_STATE.READY;
            if (OnReady != null)
                OnReady();
        }
        else
        {
            _state = MEDIAPLAYER_STATE.ERROR;
            Debug.LogWarning("MediaPlayerCtrl: cannot open " + _path);
        }
    }
}
