using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// One music track, streamed from disk through WWW and played on Game.musicObj's AudioSource. The
/// track fades in when it starts or resumes and fades out before pausing or being destroyed.
/// Volume follows the music volume setting on every update.
/// </summary>
public class GameMusic
{
    public static int LoadedMusicWWWs = 0;
    public static int LoadedMusicWWWErrors = 0;

    public readonly string FullFilename;
    public readonly string PartialFilename;
    public readonly MusicType MusicType;
    /// <summary>
    /// Seconds a fade in or out takes when no other duration is given.
    /// </summary>
    private readonly float fadeSeconds;
    /// <summary>
    /// A fade counts as done once the volume is this close to its target.
    /// </summary>
    private readonly float volumeEpsilon;

    private AudioClip clip = null;
    private bool isLoading = false;
    private bool hasStartedPlaying = false;
    private bool isPaused = false;
    private bool isDestroyed = false;
    private float currentFadeSeconds;
    /// <summary>
    /// 0 is silent and 1 is the full music volume setting.
    /// </summary>
    private float fadeLevel = 0f;
    private float fadeTarget = 0f;
    private float lastUpdateTime = 0f;

    public GameMusic( string FullFilename, MusicType MusicType, float FadeSeconds, float VolumeEpsilon )
    {
        this.FullFilename = FullFilename;
        this.PartialFilename = Path.GetFileName( FullFilename );
        this.MusicType = MusicType;
        this.fadeSeconds = FadeSeconds;
        this.currentFadeSeconds = FadeSeconds;
        this.volumeEpsilon = VolumeEpsilon;
        this.isLoading = true;
        MainCameraLogic.Instance.StartCoroutine( this.LoadMusicFromFileAsyncInner() );
    }

    private IEnumerator LoadMusicFromFileAsyncInner()
    {
        using ( WWW MusicWWW = new WWW( "file://" + this.FullFilename ) )
        {
            LoadedMusicWWWs++;
            Game.Instance.inProgressWWWCount++;
            yield return MusicWWW;

            if ( MusicWWW.error == null )
            {
                // A track destroyed while loading drops its clip right away.
                if ( !this.isDestroyed )
                    this.clip = MusicWWW.GetAudioClip( false, true );
            }
            else
            {
                LoadedMusicWWWErrors++;
                ZenmevelDebugging.ZenmevelDebugLog( "Error loading " + this.FullFilename + " " + MusicWWW.error, Verbosity.Displayed );
            }
            Game.Instance.inProgressWWWCount--;
        }
        this.isLoading = false;
    }

    private AudioSource Source
    {
        get
        {
            if ( Game.Instance.musicObj == null ) return null;
            return Game.Instance.musicObj.GetComponent<AudioSource>();
        }
    }

    /// <summary>
    /// True once the track has played through to its end. A track that could not be loaded stays
    /// silent and never finishes, so a missing file is not loaded again every frame.
    /// </summary>
    public bool HasFinishedPlaying
    {
        get
        {
            if ( this.isLoading ) return false;
            if ( this.clip == null ) return false;
            AudioSource source = this.Source;
            if ( source == null || source.clip != this.clip ) return this.hasStartedPlaying;
            return this.hasStartedPlaying && !this.isPaused && !source.isPlaying;
        }
    }

    /// <summary>
    /// Called every frame while this track should be heard: starts it once loaded, resumes it
    /// after a pause and fades it up to the music volume.
    /// </summary>
    public void EnsurePlaying()
    {
        if ( this.isDestroyed || this.clip == null ) return;
        AudioSource source = this.Source;
        if ( source == null ) return;

        this.currentFadeSeconds = this.fadeSeconds;
        this.fadeTarget = 1f;
        if ( source.clip != this.clip )
        {
            source.clip = this.clip;
            this.fadeLevel = 0f;
            this.hasStartedPlaying = false;
        }
        if ( !this.hasStartedPlaying )
        {
            this.hasStartedPlaying = true;
            this.isPaused = false;
            source.Play();
        }
        else if ( this.isPaused )
        {
            this.isPaused = false;
            source.UnPause();
        }
        this.UpdateVolume( source );
    }

    /// <summary>
    /// Called every frame while this track should be silent: fades it out over FadeSeconds, then
    /// pauses it so a later EnsurePlaying resumes where it stopped.
    /// </summary>
    public void Pause( float FadeSeconds )
    {
        if ( this.isDestroyed || !this.hasStartedPlaying || this.isPaused ) return;
        AudioSource source = this.Source;
        if ( source == null || source.clip != this.clip ) return;

        this.currentFadeSeconds = FadeSeconds;
        this.fadeTarget = 0f;
        this.UpdateVolume( source );
        if ( this.fadeLevel <= this.volumeEpsilon )
        {
            this.isPaused = true;
            source.Pause();
        }
    }

    /// <summary>
    /// Stops the track for good and frees its clip; the object is not used again afterwards.
    /// </summary>
    public void Destroy()
    {
        this.isDestroyed = true;
        AudioSource source = this.Source;
        if ( source != null && this.clip != null && source.clip == this.clip )
        {
            source.Stop();
            source.clip = null;
        }
        if ( this.clip != null )
        {
            UnityEngine.Object.Destroy( this.clip );
            this.clip = null;
        }
    }

    private void UpdateVolume( AudioSource Source )
    {
        // Fade by real time elapsed since the last update; a long gap finishes the fade at once.
        float now = Time.time;
        float elapsed = now - this.lastUpdateTime;
        this.lastUpdateTime = now;
        float step = this.currentFadeSeconds <= 0f ? 1f : elapsed / this.currentFadeSeconds;
        if ( this.fadeLevel < this.fadeTarget )
            this.fadeLevel = Math.Min( this.fadeTarget, this.fadeLevel + step );
        else if ( this.fadeLevel > this.fadeTarget )
            this.fadeLevel = Math.Max( this.fadeTarget, this.fadeLevel - step );
        if ( Math.Abs( this.fadeLevel - this.fadeTarget ) <= this.volumeEpsilon )
            this.fadeLevel = this.fadeTarget;
        Source.volume = Game.Instance.GameSettings.EffectiveMusicVolume * this.fadeLevel;
    }
}
