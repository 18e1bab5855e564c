using Example;
using GARRETRA.MarketingTool;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MarketingContentDataTests : GameTest
    {
        /// <summary>A content item with its serialized fields, given as name, value pairs.</summary>
        private static T Item<T>(params object[] fields) where T : new()
        {
            var item = new T();
            for (int i = 0; i < fields.Length; i += 2)
                Host.Set(item, (string)fields[i], fields[i + 1]);
            return item;
        }

        [Fact]
        public void TheContentIndexFindsEachEpisodesContentByIdTheFirstOfAnIdWinning()
        {
            var wudhu = Item<MarketingMiniGameData>("_id", "wudhu", "_name", "Wudhu");
            var wudhuAgain = Item<MarketingMiniGameData>("_id", "wudhu", "_name", "Wudhu 2");
            var comic = Item<MarketingComicData>("_id", "comic-1");
            var trivium = Item<MarketingTriviumData>("_id", "trivia-1");
            var card = Item<MarketingKartuKebaikanData>("_id", "card-1");
            var jana = Item<MarketingCharacterData>("_id", "jana");
            var entry = Item<MarketingIslamicEncyclopediaData>("_id", "masjid");
            var first = Item<MarketingEpisodeData>("_id", "ep-1", "_miniGames", new[] { wudhu }, "_comic", comic, "_trivium", trivium,
                "_kartuKebaikan", card, "_characters", new[] { jana }, "_islamicEncyclopedias", new[] { entry });
            var second = Item<MarketingEpisodeData>("_id", "ep-2", "_miniGames", new[] { wudhuAgain },
                "_characters", new MarketingCharacterData[0], "_islamicEncyclopedias", new MarketingIslamicEncyclopediaData[0]);
            var arc = Item<MarketingArcData>("_id", "arc-1", "_episodes", new[] { first, second });
            var content = Item<MarketingContentData>("_arcs", new[] { arc });
            Resources.Add("Marketing Content Data", content);

            var index = MarketingContentData.Instance;
            Assert.Same(content, index);
            Assert.Same(wudhu, index.GetMarketingMiniGameData("wudhu"));
            Assert.Equal(new[] { wudhu, wudhuAgain }, index.MiniGames);
            Assert.Same(comic, index.GetMarketingComicData("comic-1"));
            Assert.Equal(new[] { comic }, index.Comics);
            Assert.Same(trivium, index.GetMarketingTriviumData("trivia-1"));
            Assert.Same(card, index.GetMarketingKartuKebaikanData("card-1"));
            Assert.Same(jana, index.GetMarketingCharacterData("jana"));
            Assert.Same(entry, index.GetMarketingIslamicEncyclopediaData("masjid"));
            Assert.Null(index.GetMarketingKartuKebaikanData(""));
        }
    }
}
