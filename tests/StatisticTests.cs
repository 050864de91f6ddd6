/*
 * Checks that an image target's viewing record reaches the native app only when the card is lost
 * after a long enough sighting. The record also counts the taps and pinches made while the card
 * was seen.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>Viewing statistics (CybeVan.statistic): a card's sighting reported to the native app when it is lost.</summary>
    public class StatisticTests
    {
        /// <summary>
        /// The Card object pairs a Vuforia target named Owl with an ImageStatistic whose ImageId 77
        /// comes back as identifyCardID.
        /// </summary>
        const string Scene = "{`name`:`statb`,`scenes`:[{`name`:`Main`,`objects`:[{`name`:`ARCamera`,`tag`:`MainCamera`,`components`:[{`type`:`UnityEngine.Camera`}]},{`name`:`Card`,`components`:["
            + "{`type`:`Vuforia.ImageTargetBehaviour`,`fields`:{`mTrackableName`:`Owl`}},{`type`:`CybeVan.statistic.ImageStatistic`,`fields`:{`ImageId`:`77`}}]}]}]}";

        [Fact]
        public void LosingACardSeenASecondSendsItsViewingRecordWithTheGesturesMadeMeanwhile()
        {
            using (Run r = new Run())
            {
                r.File("pkg/configs.xml", "<package><sceneName>Main</sceneName></package>").File("pkg/Main", Scene);
                // The first sighting lasts about half a second, and no record code appears.
                string o = r.Do("send ARStart GoToScene {'packagePath':'pkg/'}", "wait 0.2", "found Owl", "wait 0.5", "lost Owl");
                Assert.DoesNotContain("1020001", o);
                o = r.Do("found Owl", "tap 640 360", "pinch 640 360 400", "wait 0.8", "lost Owl");
                // Here the what code is a quoted string, unlike the numeric -1 of a start failure.
                Match m = Regex.Match(o, "host> currentActivity.unityMessageHandler (\\{\"what\":\"1020001\".*)");
                Assert.True(m.Success, o);
                LitJson.JsonData d = LitJson.JsonMapper.ToObject(m.Groups[1].Value)["data"];
                Assert.Equal("77", (string)d["identifyCardID"]);
                // A range rather than an exact value absorbs the timing of the wait commands.
                Assert.InRange(int.Parse((string)d["modelPlayTime"]), 1, 3);
                Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d$", (string)d["modelEndTime"]);
                Assert.Equal(1, (int)d["modelClickCount"]);
                Assert.True((int)d["modelScaleCount"] > 0, o);
                // Exactly one record is sent for the one loss, even though the card was lost
                // twice.
                Assert.Equal(1, Regex.Matches(o, "host> .*1020001").Count);
            }
        }
    }
}
