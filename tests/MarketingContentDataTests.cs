/*
 * Checks the marketing content index. It builds one arc of two episodes from content objects,
 * registers it as the "Marketing Content Data" resource, and expects the singleton to be that same
 * object. The index must find each kind of content by id and keep the first of two mini-games that
 * share an id.
 */
using Example;
using GARRETRA.MarketingTool;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MarketingContentDataTests : GameTest
    {
        [Fact]
        public void TheContentIndexFindsEachEpisodesContentByIdTheFirstOfAnIdWinning()
        {
            var wudhu = Host.New<MarketingMiniGameData>("_id", "wudhu", "_name", "Wudhu");
            var wudhuAgain = Host.New<MarketingMiniGameData>("_id", "wudhu", "_name", "Wudhu 2");
            var comic = Host.New<MarketingComicData>("_id", "comic-1");
            var trivium = Host.New<MarketingTriviumData>("_id", "trivia-1");
            var card = Host.New<MarketingKartuKebaikanData>("_id", "card-1");
            var jana = Host.New<MarketingCharacterData>("_id", "jana");
            var entry = Host.New<MarketingIslamicEncyclopediaData>("_id", "masjid");
            var first = Host.New<MarketingEpisodeData>("_id", "ep-1", "_miniGames", new[] { wudhu }, "_comic", comic, "_trivium", trivium,
                "_kartuKebaikan", card, "_characters", new[] { jana }, "_islamicEncyclopedias", new[] { entry });
            // The second episode reuses the id "wudhu" and sets no comic, trivium or card, with
            // empty character and encyclopedia arrays.
            var second = Host.New<MarketingEpisodeData>("_id", "ep-2", "_miniGames", new[] { wudhuAgain },
                "_characters", new MarketingCharacterData[0], "_islamicEncyclopedias", new MarketingIslamicEncyclopediaData[0]);
            var arc = Host.New<MarketingArcData>("_id", "arc-1", "_episodes", new[] { first, second });
            var content = Host.New<MarketingContentData>("_arcs", new[] { arc });
            Resources.Add("Marketing Content Data", content);

            var index = MarketingContentData.Instance;
            Assert.Same(content, index);
            // The lookup must return the first episode's game, while the MiniGames list still
            // holds both games in episode order.
            Assert.Same(wudhu, index.GetMarketingMiniGameData("wudhu"));
            Assert.Equal(new[] { wudhu, wudhuAgain }, index.MiniGames);
            Assert.Same(comic, index.GetMarketingComicData("comic-1"));
            Assert.Equal(new[] { comic }, index.Comics);
            Assert.Same(trivium, index.GetMarketingTriviumData("trivia-1"));
            Assert.Same(card, index.GetMarketingKartuKebaikanData("card-1"));
            Assert.Same(jana, index.GetMarketingCharacterData("jana"));
            Assert.Same(entry, index.GetMarketingIslamicEncyclopediaData("masjid"));
            // No card carries this id, so the lookup is expected to give null.
            Assert.Null(index.GetMarketingKartuKebaikanData(""));
        }
    }
}
