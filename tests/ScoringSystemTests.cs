using System.Linq;
using Example;
using GARRETRA;
using GARRETRA.MiniGame;
using GARRETRA.MiniGame.Puzzle;
using UnityEngine;
using Xunit;
using MasakSystem = GARRETRA.MiniGame.Masak.MasakScoringSystem;
using PilihMakanSystem = GARRETRA.MiniGame.PilihMakan.MasakScoringSystem;

namespace Tests
{
    /// <summary>
    /// The star rules of the mini-game scoring systems, each driven as its game manager drives it:
    /// the component on the game's object, its inspector fields set, moves and time fed in, then
    /// GetResultScore and GetStar in the order the result panel asks for them.
    /// </summary>
    public class ScoringSystemTests : GameTest
    {
        /// <summary>A timer set in the inspector to count down from the given seconds.</summary>
        private static Timer CountDown(GameObject go, float seconds)
        {
            return Host.Add<Timer>(go, "_isCountDown", true, "_duration", seconds);
        }

        private static int Result(BaseScoringSystem scoring)
        {
            scoring.GetResultScore();
            return scoring.GetStar();
        }

        // Normal (Runner, BenarSalah, ...): score / MaxScore against the thresholds; the float
        // score is cut to int first.
        [Theory]
        [InlineData(249.9f, 0)]
        [InlineData(250f, 1)]
        [InlineData(500f, 2)]
        [InlineData(749.9f, 2)]
        [InlineData(750f, 3)]
        [InlineData(1500f, 3)]
        public void NormalRatesScoreAgainstMaxScore(float score, int stars)
        {
            var scoring = Host.Add<NormalScoringSystem>(new GameObject("Game Manager"), "_scoreToStartConverter", MiniGameScene.Stars(0.25f, 0.5f, 0.75f));
            scoring.MaxScore = 1000;
            scoring.AddScore(score);
            Assert.Equal(stars, Result(scoring));
        }

        // TargetTime (ButtonMashing): the time left on the countdown against the three-star time,
        // to the hundredth of a second (4 s left of 4.5 is short of three stars).
        [Theory]
        [InlineData(1f, 3)]
        [InlineData(6f, 2)]
        [InlineData(6.25f, 2)]
        [InlineData(7f, 2)]
        [InlineData(7.5f, 1)]
        [InlineData(9f, 0)]
        [InlineData(9.25f, 0)]
        public void TargetTimeRatesTheTimeLeft(float secondsPlayed, int stars)
        {
            var go = new GameObject("Game Manager");
            var timer = CountDown(go, 10f);
            var scoring = Host.Add<TargetTimeScoringSystem>(go, "_start3TimeRemaining", 4.5f, "_scoreToStartConverter", MiniGameScene.Stars(0.25f, 0.6f, 1f));
            timer.StartTimer();
            Engine.Run(secondsPlayed, 0.25f);
            timer.StopTimer();
            Assert.Equal(stars, Result(scoring));
        }

        // MatchThree: (50 + a time bonus of 10 losing 1 every 2 s, never below 0) per block.
        [Theory]
        [InlineData(5, 1.9f, 2)]
        [InlineData(5, 2f, 1)]
        [InlineData(6, 60f, 2)]
        [InlineData(2, 0f, 0)]
        [InlineData(20, 0f, 3)]
        public void MatchThreeRatesBlocksWithTheirFadingBonus(int blocks, float secondsThinking, int stars)
        {
            var scoring = Host.Add<MatchThreeScoringSystem>(new GameObject("Game Manager"), "_maxScore", 600, "_scoreToStartConverter", MiniGameScene.Stars(0.25f, 0.5f, 0.75f));
            scoring.Match(blocks, secondsThinking);
            Assert.Equal(stars, Result(scoring));
        }

        // MathGame, 10 questions as its manager sets them: 1000 per answer less 333 a retry (never
        // below 0), rated against 90% of a perfect run.
        [Theory]
        [InlineData(9, 0, 3)]
        [InlineData(9, 9, 3)]
        [InlineData(8, 1, 2)]
        [InlineData(0, 3, 0)]
        public void MathGameRatesAgainstNinetyPercentOfAPerfectRun(int perfect, int retriesOnNext, int stars)
        {
            var scoring = Host.Add<MathGameScoringSystem>(new GameObject("Game Manager"), "_scoreToStartConverter", MiniGameScene.Stars(0.25f, 0.5f, 1f));
            scoring.BaseScorePerQuestion = 10000 / 10;
            scoring.PenaltyPerRetry = 10000 / 10 / 3;
            scoring.SetMaxScore(10);
            scoring.ResetScore();
            var retries = Enumerable.Repeat(0, perfect).Append(retriesOnNext);
            foreach (var r in retries.Concat(Enumerable.Repeat(4, 9 - perfect))) scoring.AddScore(r);
            Assert.Equal(stars, Result(scoring));
        }

        // Maze: goal items caught / goal items, whatever the cats and the time left.
        [Theory]
        [InlineData(0, 0)]
        [InlineData(1, 1)]
        [InlineData(2, 2)]
        [InlineData(3, 2)]
        [InlineData(4, 3)]
        public void MazeRatesOnlyTheGoalItemsCaught(int caught, int stars)
        {
            var scoring = Host.Add<MazeScoringSystem>(new GameObject("Game Manager"), "_scoreToStartConverter", MiniGameScene.Stars(0.25f, 0.5f, 1f));
            scoring.CalculateResult(caught, 4, 10, caught == 4, caught == 4 ? 50 : 0);
            Assert.Equal(stars, Result(scoring));
        }

        // PetakUmpet: one star for one find, two for half the hides (rounded down), three for all.
        [Theory]
        [InlineData(5, 0, 0)]
        [InlineData(5, 1, 1)]
        [InlineData(5, 2, 2)]
        [InlineData(5, 5, 3)]
        [InlineData(12, 5, 1)]
        [InlineData(12, 6, 2)]
        [InlineData(12, 12, 3)]
        public void PetakUmpetRatesTheHidesFound(int hides, int found, int stars)
        {
            var scoring = Host.Add<PetakUmpetScoringSystem>(new GameObject("Game Manager"), "_scoreToStartConverter", MiniGameScene.Stars(0.3f, 0.6f, 0.9f));
            scoring.SetScoring(hides);
            for (int i = 0; i < found; i++) scoring.AddScore();
            Assert.Equal(stars, Result(scoring));
        }

        // Puzzle, 4x4 for 64 s: 595 a piece against all 16 pieces (9520); the time left only adds
        // when every piece is in, at a timeout there is none.
        [Theory]
        [InlineData(3, 0)]
        [InlineData(4, 1)]
        [InlineData(7, 1)]
        [InlineData(8, 2)]
        [InlineData(15, 2)]
        [InlineData(16, 3)]
        public void PuzzleRatesThePiecesPlacedPlusTheTimeBonus(int placed, int stars)
        {
            var go = new GameObject("Game Manager");
            var timer = go.AddComponent<Timer>();
            var scoring = Host.Add<PuzzleScoringSystem>(go, "_puzzleTimer", timer, "_scoreToStartConverter", MiniGameScene.Stars(0.25f, 0.5f, 1f));
            float perPiece = (10000f - 64 * scoring.TimeBonus * 0.75f) / (4 * 4);
            scoring.MaxScore = perPiece * 16;
            timer.StartCountDown(64);
            for (int i = 0; i < placed; i++) { Engine.Run(1f); scoring.AddScore(perPiece); }
            Engine.RunUntil(() => placed == 16 || timer.GetCurrentTimer() <= 0, 70f);
            timer.StopTimer();
            Assert.Equal(stars, Result(scoring));
        }

        // SwapPuzzle: 500 a move plus 100 losing 2/s, then 1500 losing 3/s at the end, neither
        // below 0, against the MaxScore set in the inspector.
        [Theory]
        [InlineData(4, 0f, 0f, 3)]
        [InlineData(4, 0f, 1f, 2)]
        [InlineData(4, 100f, 1000f, 2)]
        [InlineData(1, 0f, 375f, 1)]
        [InlineData(1, 0f, 375.5f, 0)]
        public void SwapPuzzleRatesMovesAndEndBonus(int moves, float secondsPerMove, float totalSeconds, int stars)
        {
            var scoring = Host.Add<SwapPuzzleScoringSystem>(new GameObject("Game Manager"), "_maxScore", 3900, "_scoreToStartConverter", MiniGameScene.Stars(0.25f, 0.5f, 1f));
            for (int i = 0; i < moves; i++) scoring.CorrectMove(secondsPerMove);
            scoring.CalculateEndScore(totalSeconds);
            Assert.Equal(stars, Result(scoring));
        }

        // TebakGambar, 4 pictures of 4 choices: 2500 a picture, a quarter less per wrong pick; one
        // star at 1/choices of 10000, two at half, three at all.
        [Theory]
        [InlineData(new[] { 0, 0, 0, 0 }, 3)]
        [InlineData(new[] { 0, 0, 0, 1 }, 2)]
        [InlineData(new[] { 0, 0 }, 2)]
        [InlineData(new[] { 0, 1 }, 1)]
        [InlineData(new[] { 0 }, 1)]
        [InlineData(new[] { 1 }, 0)]
        public void TebakGambarRatesPicturesLessTheWrongPicks(int[] wrongPicksPerPicture, int stars)
        {
            var scoring = Host.Add<TebakGambarScoringSystem>(new GameObject("Game Manager"), "_scoreToStartConverter", MiniGameScene.Stars(0.3f, 0.6f, 0.9f));
            scoring.SetMaxScore(4, 4);
            foreach (var wrong in wrongPicksPerPicture) scoring.CorrectMove(wrong);
            Assert.Equal(stars, Result(scoring));
        }

        // WhackAHammer: hammer scores by type plus food, less a penalty per food swatted, against
        // the sum of each hammer type's score times its count.
        [Theory]
        [InlineData(4, 3, 0, 0, 3)]
        [InlineData(4, 3, 1, 1, 2)]
        [InlineData(1, 2, 0, 0, 2)]
        [InlineData(0, 1, 1, 0, 1)]
        [InlineData(0, 1, 0, 0, 0)]
        [InlineData(0, 0, 0, 2, 0)]
        public void WhackAHammerRatesHitsAndFoodAgainstTheHammersSpawned(int smallHits, int bigHits, int food, int swats, int stars)
        {
            var scoring = Host.Add<WhackAHammerScoringSystem>(new GameObject("Game Manager"), "hammerScore", new[] { 100, 200 },
                "foodScore", 50, "foodSwatPenalty", 150, "_scoreToStartConverter", MiniGameScene.Stars(0.25f, 0.5f, 1f));
            scoring.SetMaxScore(new[] { 4, 3 });
            for (int i = 0; i < smallHits; i++) scoring.AddScore(0);
            for (int i = 0; i < bigHits; i++) scoring.AddScore(1);
            for (int i = 0; i < food; i++) scoring.AddScore();
            for (int i = 0; i < swats; i++) scoring.ReduceScore();
            Assert.Equal(stars, Result(scoring));
        }

        // WordFinding, 4 words in 60 s with 10 a second left: 2387.5 a word plus the time left,
        // against 10000.
        [Theory]
        [InlineData(4, 45f, 3)]
        [InlineData(4, 44.5f, 2)]
        [InlineData(2, 22.5f, 2)]
        [InlineData(2, 22f, 1)]
        [InlineData(1, 11.25f, 1)]
        [InlineData(1, 11f, 0)]
        public void WordFindingRatesWordsAndTimeLeftAgainstTenThousand(int answered, float secondsLeft, int stars)
        {
            var scoring = Host.Add<WordFindingScoringSystem>(new GameObject("Game Manager"), "_timeBonus", 10f, "_scoreToStartConverter", MiniGameScene.Stars(0.25f, 0.5f, 1f));
            scoring.SetMaxScore(4, 60f);
            scoring.CalculateScore(answered, secondsLeft);
            Assert.Equal(stars, Result(scoring));
        }

        // Wudhu, 20 moves: 400 a move plus 100 less 33 a wrong move (never below 0), against 10000.
        [Theory]
        [InlineData(20, 0, 0, 3)]
        [InlineData(19, 1, 1, 2)]
        [InlineData(6, 5, 4, 2)]
        [InlineData(5, 5, 4, 1)]
        [InlineData(5, 0, 0, 1)]
        [InlineData(4, 1, 4, 0)]
        public void WudhuRatesMovesLessTheWrongOnes(int clean, int withWrongs, int wrongsEach, int stars)
        {
            var scoring = Host.Add<WudhuScoringSytem>(new GameObject("Game Manager"), "_scoreToStartConverter", MiniGameScene.Stars(0.25f, 0.5f, 1f));
            scoring.SetMaxScore(20);
            for (int i = 0; i < clean; i++) scoring.CorrectMove(0);
            for (int i = 0; i < withWrongs; i++) scoring.CorrectMove(wrongsEach);
            Assert.Equal(stars, Result(scoring));
        }

        // Isjhar: starts at 100, loses 10 a wrong step, rated against 100.
        [Theory]
        [InlineData(2, 3)]
        [InlineData(3, 2)]
        [InlineData(5, 2)]
        [InlineData(6, 1)]
        [InlineData(7, 1)]
        [InlineData(8, 0)]
        public void IsjharRatesWhatTheWrongStepsLeave(int wrongSteps, int stars)
        {
            var scoring = Host.Add<IsjharStepScoringSystem>(new GameObject("Game Manager"), "_scoreToStartConverter", MiniGameScene.Stars(0.3f, 0.5f, 0.8f));
            scoring.Init();
            for (int i = 0; i < wrongSteps; i++) scoring.Pinalty();
            Assert.Equal(stars, Result(scoring));
        }

        // Naky: steps taken / fewest steps, the fewer the better (at or under each threshold).
        [Theory]
        [InlineData(10, 3)]
        [InlineData(11, 2)]
        [InlineData(15, 2)]
        [InlineData(16, 1)]
        [InlineData(21, 0)]
        public void NakyRatesStepsAgainstTheFewestSteps(int steps, int stars)
        {
            var go = new GameObject("Game Manager");
            var timer = go.AddComponent<Timer>();
            var scoring = Host.Add<NakyStepScoringSystem>(go, "_minimumStepToFinishGame", 10, "_timer", timer, "_scoreToStartConverter", MiniGameScene.Stars(2f, 1.5f, 1f));
            timer.StartCountUp();
            for (int i = 0; i < steps; i++) { Engine.Run(1f); scoring.StepCounter++; scoring.StepCorrect(); }
            timer.StopTimer();
            Assert.Equal(stars, Result(scoring));
        }

        // BeethovenGoogle (DoaHarian), 10 steps with three stars at 75%: 750 a step and a bonus of
        // 2500 spent over 300 s, going negative after that.
        [Theory]
        [InlineData(10, 300f, 3)]
        [InlineData(10, 301f, 2)]
        [InlineData(5, 150f, 2)]
        [InlineData(5, 151f, 1)]
        [InlineData(0, 1000f, 0)]
        public void BeethovenGoogleRatesStepsAndTheTimeBonus(int steps, float secondsSpent, int stars)
        {
            var scoring = Host.Add<BeethovenGoogleScoringSystem>(new GameObject("Game Manager"), "_scoreToStartConverter", MiniGameScene.Stars(0.25f, 0.5f, 0.75f));
            scoring.InitMaxScore(10);
            for (int i = 0; i < steps; i++) scoring.StepCorrect();
            scoring.CalculateEndScore(secondsSpent);
            Assert.Equal(stars, Result(scoring));
        }

        // Masak, 2 sets of 4 goals in 60 s: 1250 a goal plus 50 a second left, against 10000. Its
        // manager asks when all goals are done or at the timeout; the last two rows ask earlier.
        [Theory]
        [InlineData(8, 30f, 3)]
        [InlineData(7, 61f, 2)]
        [InlineData(4, 61f, 2)]
        [InlineData(3, 61f, 1)]
        [InlineData(1, 61f, 0)]
        [InlineData(7, 35f, 3)]
        [InlineData(7, 35.25f, 2)]
        public void MasakRatesGoalsDoneAndTheTimeLeft(int goalsDone, float secondsPlayed, int stars)
        {
            var go = new GameObject("Game Manager");
            var timer = go.AddComponent<Timer>();
            var scoring = Host.Add<MasakSystem>(go, "_scoreToStartConverter", MiniGameScene.Stars(0.25f, 0.5f, 1f));
            scoring.MaxScore = 10000;
            scoring.FoodItemSuccessScore = 10000f / (2 * 4);
            timer.StartCountDown(60);
            for (int i = 0; i < goalsDone; i++) scoring.AddScore(scoring.FoodItemSuccessScore);
            Engine.Run(secondsPlayed, 0.25f);
            timer.StopTimer();
            Assert.Equal(stars, Result(scoring));
        }

        // PilihMakan's copy of Masak differs only in its time bonus: (1 + 50) a second left.
        [Theory]
        [InlineData(35.25f, 3)]
        [InlineData(35.5f, 2)]
        public void PilihMakanMasakCountsOneMorePointASecondLeft(float secondsPlayed, int stars)
        {
            var go = new GameObject("Game Manager");
            var timer = go.AddComponent<Timer>();
            var scoring = Host.Add<PilihMakanSystem>(go, "_scoreToStartConverter", MiniGameScene.Stars(0.25f, 0.5f, 1f));
            scoring.MaxScore = 10000;
            timer.StartCountDown(60);
            for (int i = 0; i < 7; i++) scoring.AddScore(1250f);
            Engine.Run(secondsPlayed, 0.25f);
            timer.StopTimer();
            Assert.Equal(stars, Result(scoring));
        }
    }
}
