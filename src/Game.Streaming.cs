/*
 * Per-frame housekeeping for the game: it throttles queued image loads, picks and plays music for
 * the title, in-game and game-over states, and drives update downloads. It also holds small
 * game-state helpers. SetIsGameOver clears HasGameOverMusicFinished, which makes UpdateStreaming
 * play one victory or defeat track before returning to the normal playlists. GameOverSecond is set
 * on the first game over and then frozen for GameSecondDisplay. RunNextCycle runs the simulation
 * step and stops the turn stopwatches once a turn is caught up or stalled.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

using Steamworks;

using System.Diagnostics;
using Debug = UnityEngine.Debug;
using Random = System.Random;

public partial class Game {
	public void UpdateStreaming() {
		int HighPriorityItems = 0;
		int ProcessedHighPriorityItems = 0;
		// Budget of concurrent image loads; each image already loading uses one slot, so with 3 in
		// flight only 237 new loads may start this call.
		int RunningLoadImages = 240;
		this.LoadingImageCount = 0;
		if ( GameImage.LoadingGameImages.Count > 0 ) {
			GameImage Image;
			for( int i = 0; i < GameImage.LoadingGameImages.Count; i++ ) {
				Image = GameImage.LoadingGameImages[i];
				if ( Image.IsHighPriorityLoad ) {
					HighPriorityItems++;
				}

				if ( Image.IsCurrentlyLoading ) {
					this.LoadingImageCount++;
					RunningLoadImages--;
				} else {
					// Counts high-priority images not yet loading; while this is above zero, only
					// high-priority images may start.
					if ( Image.IsHighPriorityLoad ) {
						ProcessedHighPriorityItems++;
					}
				}
			}
			for( int i = 0; i < GameImage.LoadingGameImages.Count; i++ ) {
				Image = GameImage.LoadingGameImages[i];
				// Finished images leave the list; the index steps back so the element shifted into
				// slot i is not skipped.
				if ( Image.IsCurrentlyLoading || Image.CheckLoad() ) {
					if ( Image.CheckLoad() ) {
						GameImage.LoadingGameImages.RemoveAt( i );
						i--;
					}
				} else {
					if ( RunningLoadImages > 0 && ( ProcessedHighPriorityItems <= 0 || Image.IsHighPriorityLoad ) ) {
						if ( Image.StartLoading() ) {
							RunningLoadImages--;
							this.LoadingImageCount++;
							// Once every pending high-priority image has started, the count
							// reaches zero and low-priority images may take the remaining slots.
							if ( Image.IsHighPriorityLoad ) ProcessedHighPriorityItems--;
						}
					}
				}
				if ( Image.FailedToLoad ) {
					GameImage.LoadingGameImages.RemoveAt( i );
					i--;
				}
			}
		}
		this.LoadingHighPriorityItems = HighPriorityItems;

		if ( !Game.IsUILess ) {
			if ( this.GameSettings.DisableMusic || this.IsExportingUnitRelativeChart ) {
				if ( this.currentMusic != null ) {
					this.currentMusic.Destroy();
					this.currentMusic = null;
				}
			} else if ( this.IsGameOver && !this.HasGameOverMusicFinished ) {
				string MusicPath = this.defeatMusic;
				// Victory or defeat track is chosen from the player whose UI this process shows.
				if ( Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ).HasWon ) MusicPath = this.victoryMusic;
				// A different target file, a finished track or a non-game-over track is dropped so
				// the right end-of-game track starts.
				if ( this.currentMusic != null && ( this.currentMusic.HasFinishedPlaying || this.currentMusic.MusicType != MusicType.GameOver || this.currentMusic.FullFilename != MusicPath ) ) {
					this.currentMusic.Destroy();
					this.currentMusic = null;
				}
				if ( this.currentMusic == null ) {
					// Creation waits while too many downloads are in flight, so it is retried on a
					// later call.
					if ( Game.Instance.inProgressWWWCount < Game.Instance.GameSettings.MaxLoadingThreads ) this.currentMusic = new GameMusic( MusicPath, MusicType.GameOver, 0.2f, 0.005f );
				}
				if ( this.currentMusic != null ) {
					if ( this.RunStatus != RunStatus.Paused || this.GameSettings.KeepPlayingMusicWhilePaused ) {
						if ( Game.Instance.CurrentMultiStageProcess == MultiStageProcessType.None ) this.currentMusic.EnsurePlaying();
						else this.currentMusic.Pause( 0.2f );
					} else this.currentMusic.Pause( 0.2f );
					// Setting this flag sends later calls to the normal branch, so title or
					// in-game music resumes after one game-over track.
					if ( this.currentMusic.HasFinishedPlaying ) this.HasGameOverMusicFinished = true;
				}
			} else {
				// GameStart maps to title music; every other status uses the in-game playlist.
				MusicType NewMusicType = this.RunStatus == global::RunStatus.GameStart ? MusicType.Title : MusicType.Ingame;
				if ( this.currentMusic != null && ( this.currentMusic.HasFinishedPlaying || this.currentMusic.MusicType != NewMusicType ) ) {
					this.currentMusic.Destroy();
					this.currentMusic = null;
				}

				if ( this.currentMusic == null ) {
					List<string> set = this.ingameMusicList;
					List<string> remainingSet = this.ingameMusicRemainingList;
					if ( NewMusicType == MusicType.Title ) {
						NewMusicType = MusicType.Title;
						set = this.titleMusicList;
						remainingSet = this.titleMusicRemainingList;
					}
					if ( set.Count > 0 ) {
						// Each playlist is played through from a shuffled copy, and the copy is
						// refilled only once it is empty, so no track repeats within one pass.
						if ( remainingSet.Count == 0 ) {
							foreach( string src in set ) remainingSet.Add( src );
							//randomize the list a few times
							Configuration.Randomize( remainingSet, Configuration.NonSimRandom );
							Configuration.Randomize( remainingSet, Configuration.NonSimRandom );
							Configuration.Randomize( remainingSet, Configuration.NonSimRandom );
							Configuration.Randomize( remainingSet, Configuration.NonSimRandom );
							Configuration.Randomize( remainingSet, Configuration.NonSimRandom );
							string PreviousName = "";
							if ( this.currentMusic != null ) PreviousName = this.currentMusic.FullFilename;
							while( remainingSet[0] == PreviousName ) {
								//randomize it again to ensure that we never play the same one
								//first track in back to back fashion
								Configuration.Randomize( remainingSet, Configuration.NonSimRandom );
							}
						}
						if ( Game.Instance.inProgressWWWCount < Game.Instance.GameSettings.MaxLoadingThreads ) this.currentMusic = new GameMusic( remainingSet[0], NewMusicType, 0.2f, 0.005f );
						// The head is removed whether or not a GameMusic was created on this call.
						remainingSet.RemoveAt( 0 );
					}
				}
				if ( this.currentMusic != null ) {
					if ( this.RunStatus != RunStatus.Paused || this.GameSettings.KeepPlayingMusicWhilePaused ) {
						if ( Game.Instance.CurrentMultiStageProcess == MultiStageProcessType.None ) this.currentMusic.EnsurePlaying();
						else this.currentMusic.Pause( 0.2f );
					} else this.currentMusic.Pause( 0.2f );
				}
			}
		}

		// While updates are queued or one is downloading, the progress UI is shown;
		// already-downloaded updates are still handed to StartDownloadingNextUpdate with the UI
		// hidden.
		if ( Game.Instance.UpdatesToDownload.Count > 0 || Game.Instance.UpdateWWW != null ) {
			if ( !UpdateProgress.Instance.ShouldBeDrawnNextGUIFrame ) UpdateProgress.Instance.ShouldBeDrawnNextGUIFrame = true;
			Game.Instance.StartDownloadingNextUpdate();
		} else if ( Game.Instance.DownloadedUpdates.Count > 0 ) {
			UpdateProgress.Instance.ShouldBeDrawnNextGUIFrame = false;
			Game.Instance.StartDownloadingNextUpdate();
		} else {
			UpdateProgress.Instance.ShouldBeDrawnNextGUIFrame = false;
		}

		if ( Game.Instance.RunStatus == global::RunStatus.GameStart && !ZenmevelGUIManager.Instance.GetHasOpenWindow( true, true, true ) ) {
			
		}
	}

	public void PingHandling() {

	}


	/// <summary>
	/// Only the host may hand out numbers, so every client receives the same sequence from it; the
	/// counter is incremented first, so the value returned is one more than the previous one.
	/// </summary>
	public int GetNextFGObjectNumber() {
		if ( !this.IsGameHostNonSim ) throw new Exception( "Desync will be caused -- GetNextFGObjectNumber called on client!" );
		GlobalLastFGObjectNumber++;
		return GlobalLastFGObjectNumber;
	}


	public void AddToAggregateShipHash( int Value ) {
		AggregateShipHash += Value;
		// Wraps the running hash into negative range. Example: 199,999,990 + 20 = 200,000,010
		// becomes -2,000,000,000 + 10 = -1,999,999,990.
		if ( AggregateShipHash >= 200000000 ) {
			AggregateShipHash = -2000000000 + ( AggregateShipHash - 200000000 );
		}
	}

	public int GameSecondDisplay {
		get {
			// A non-negative GameOverSecond freezes the shown time at the moment the game ended.
			if ( this.Options.GameOverSecond >= 0 ) return this.Options.GameOverSecond;
			return this.GameSecond;
		}
	}
	public void SetIsGameOver( bool value ) {
		// Repeated calls with the same value do nothing, so end-game work runs once per
		// transition.
		if ( value == this.IsGameOver ) return;
		this.IsGameOver = value;
		this.HasGameOverMusicFinished = false;
		if ( this.IsGameOver ) {
			this.Options.FowType = FogOfWarType.None;
			foreach( Player player in Game.Instance.players ) {
				if ( player.Type == PlayerType.AI ) {
					player.InitializeAIType( false );
				}
			}
			// Only the first game over records the second; later transitions keep it.
			if ( this.Options.GameOverSecond < 0 ) this.Options.GameOverSecond = this.GameSecond;
			Achievement.CheckAllEndGameCompletion();
			this.LogGameResult();
		}
	}


	public void HideAllWindows() {
	}

	public void SetRunStatus( RunStatus Status, bool ShowWindows ) {
		RunStatus OldStatus = this.RunStatus;
		this.RunStatus = Status;
		// Entering or leaving GameStart clears input mode and the selection rectangle (set to all
		// -1).
		if ( OldStatus == RunStatus.GameStart || Status == RunStatus.GameStart ) {
			this.InputMode = InputMode.Normal;
			this.SelectionRectangle = ZenmevelRectangle.Create( -1, -1, -1, -1 );
		}
		switch ( this.RunStatus ) {
			case RunStatus.GameStart:
				if ( ShowWindows ) {
					// Next's upper bound is exclusive, giving a style in 1 to 14,000,000.
					Game.Instance.BaseStarfieldStyle = Configuration.NonSimRandom.Next( 1, 14000001 );
					this.SetViewportCenter( 0, 0 );
					this.SetZoomWithSpeed( Mat.One, true, true, Mat.Zero );
				}
			break;
		}
	}

	
	public void ResetLatency() {
		this.ConsecutiveTurnCount = 0;
	}

	string LastProcessingTimesByPlanetSortedDescending {
		get {
			List<RefPair<int,long>> set = new List<RefPair<int, long>>();
			for( int i = 0; i < this.lastProcessingTimeByPlanet.Length; i++ ) {
				long ticks = this.lastProcessingTimeByPlanet[ i ];
				set.Add( new RefPair<int, long>( i, ticks ) );
			}
			set.Sort( ( Left, Right ) => {
				// Sorts by ticks descending and breaks ties by ascending planet index. Example:
				// ticks [5, 9, 5] give the order 1, 0, 2.
				if ( Left.RightItem > Right.RightItem ) return -1;
				else if ( Right.RightItem > Left.RightItem ) return 1;
				else if ( Left.LeftItem > Right.LeftItem ) return 1;
				else if ( Right.LeftItem > Left.LeftItem ) return -1;
				else return 0;
			} );
			StringBuilder b = new StringBuilder();
			foreach ( RefPair<int,long> pair in set ) {
				b.Append( pair.LeftItem ).Append( "\t" );
				// The name column is written only when that index maps to a non-null planet.
				if ( Game.Instance.planets.Count > pair.LeftItem && Game.Instance.planets[pair.LeftItem] != null ) b.Append( Game.Instance.planets[pair.LeftItem].Name ).Append( "\t" );
				b.Append( pair.RightItem ).Append( "\n" );
			}
			return b.ToString();
		}
	}

    private void RunNextCycle(bool DoRendering)
    {
        if ( this.FreezeGameLoop )
        {
        }
        else
        {
            if ( ( RunStatus == RunStatus.Running || RunStatus == RunStatus.Paused ) && this.planets.Count > 0 )
            {
                // A true result ends the cycle early, skipping the pause and stopwatch handling
                // below.
                if ( this.RunOneCycleOfSimulation() ) return;
            }

            if ( this.ProcessingTurn >= this.Turn ) {
                if ( turnSWPart.IsRunning ) turnSWPart.Stop();
                // A pending pause takes effect only once processing has caught up with Turn and no
                // full run remains queued.
                if ( this.IsPausing && ( this.NextTurns.Count == 0 || !this.DoFullRunOnCurrentTurn ) ) {
                    this.IsPausing = false;
                    SetRunStatus( RunStatus.Paused, false );
                }
            }
            // Both stopwatches stop when not actively running, waiting on a turn or disconnected,
            // unless a unit chart export is in progress.
            if ( ( RunStatus != RunStatus.Running && ( RunStatus != RunStatus.Paused || !DoFullRunOnCurrentTurn ) || this.WaitingOnNextTurn || this.DisconnectedFromServer ) && !this.IsExportingUnitRelativeChart ) {
                turnSWPart.Stop();
                turnSWFull.Stop();
            }
        }
    }
}
