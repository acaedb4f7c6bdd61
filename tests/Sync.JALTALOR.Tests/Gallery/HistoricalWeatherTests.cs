using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using FTM.Connectivity;
using FTM.Data.NextDB.Entity;
using FTM.Shared.Services;
using MyFamily.Shared.HistoricalWeather;
using Sync.JALTALOR.CloudServices;
using Xunit;

namespace Sync.JALTALOR.Tests.Gallery
{
    public class HistoricalWeatherTests
    {
        private class Online : IConnectionManager
        {
            public ConnectionState ConnectionState => ConnectionState.Online;
        }

        [Fact]
        public async Task StoriesAreRefusedWhileTheSubscriptionIsExpiredAndAnsweredOnceItIsPaid()
        {
            using (var service = await TestCloud.SignedInAsync("weather"))
            {
                var weather = new FtmHistoricalWeatherService(service, new Online(), new MessageBoxService(), null, null);
                // John Smith: born 12 March 1850 in London, died about 1910, a farmer in 1880.
                var facts = TestCloud.NewTree().DatabaseManager.NextDB.DbFactManager.GetFacts().Where(f => f.PersonID == 1).ToList();

                var refused = await weather.GetHistoricalWeather(facts);
                Assert.Equal(3, refused.Count());
                Assert.All(refused, r => Assert.Equal(HistoricalWeatherStatus.InvalidInput, r.Status));

                // The engine reads the subscription again; a reading it began before the payment (on
                // connecting to the notification broker) is shared, so it may take a second reading.
                TestCloud.State.MakePaid(service.UserEmail);
                var profile = service.GetUserProfileService();
                var clock = Stopwatch.StartNew();
                do
                    await profile.UpdateIsExpired();
                while (profile.IsExpired != false && clock.Elapsed < TimeSpan.FromSeconds(10));
                // A service made when no request has been seen yet counts the cloud as available.
                Assert.True(new FtmHistoricalWeatherService(service, new Online(), new MessageBoxService(), null, null).IsEnabled);

                // A full date that no calendar holds fails alone.
                var impossible = new DbFact(99, 1, facts[0].Type, DbDate.Parse("1850-02-31"), facts[0].Place);
                var answers = (await weather.GetHistoricalWeather(facts.Append(impossible))).ToDictionary(r => (int)r.FactId);
                Assert.Equal(HistoricalWeatherStatus.Succeeded, answers[1].Status);
                Assert.Contains("London, England (51.507", answers[1].HistoricalWeather);
                Assert.Contains("1850", answers[1].HistoricalWeather);
                Assert.Equal(HistoricalWeatherStatus.InvalidInput, answers[2].Status);
                Assert.Equal(HistoricalWeatherStatus.InvalidInput, answers[5].Status);
                Assert.Equal(HistoricalWeatherStatus.InvalidInput, answers[99].Status);
            }
        }
    }
}
