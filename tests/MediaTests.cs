/*
 * Checks that the media player's sound line plays each queued clip only after the previous clip's
 * duration plus the player's OffsetTime. It also checks that StopAllSounds drops clips still
 * waiting in the line.
 */
using Assets.Scripts;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The media player's sound lines, which every activity's spoken instructions rest on.
    /// </summary>
    public class MediaTests
    {
        [Fact]
        public void SoundLinePlaysEachClipAfterThePreviousOneAndStopAllCancelsIt()
        {
            using (var game = new TestGame())
            {
                var player = Application.MediaPlayer;
                // The spacing the line should keep between clips, in milliseconds: the first
                // clip's length plus the player's OffsetTime.
                double gap = (player.GetSoundDuration("voices/letters/a") + player.OffsetTime).TotalMilliseconds;
                game.ClearOutput();
                player.PlaySoundsLine("voices/letters/a", "voices/letters/b", "voices/letters/c");
                Assert.Contains("sound: play Sounds/voices/letters/a", game.Output);

                // The second clip must not start 40 ms before the gap ends but must have started
                // by 20 ms after it, a window that allows for the 20 ms frame step.
                game.Do("wait " + (gap - 40));
                Assert.DoesNotContain("letters/b", game.Output);
                game.Do("wait 60");
                Assert.Contains("sound: play Sounds/voices/letters/b", game.Output);

                // Stopping during the second clip must also cancel the queued third clip, so none
                // of it is logged within 3 s.
                player.StopAllSounds();
                game.Do("wait 3000");
                Assert.DoesNotContain("letters/c", game.Output);
            }
        }
    }
}
