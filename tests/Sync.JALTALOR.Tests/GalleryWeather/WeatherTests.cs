/*
 * Sends one smart-stories request with two facts straight to the weather API and reads the answers
 * keyed by each request's id. The fact with a place name and coordinates succeeds with a message
 * naming the place and the year. The fact with an empty place and no coordinates fails on its own,
 * without failing the other.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sync.JALTALOR.FTMWeather.Api;
using Sync.JALTALOR.FTMWeather.Client;
using Sync.JALTALOR.FTMWeather.Model;
using Xunit;

namespace Sync.JALTALOR.Tests.GalleryWeather
{
    public class WeatherTests
    {
        [Fact]
        public async Task EachFactGetsItsOwnAnswerAndAFactWithoutPlaceFails()
        {
            var configuration = new HttpConfiguration { BasePath = TestCloud.Server.WeatherPath };
            configuration.AuthServiceProvider.AuthService = BearerAuth.ForNewUser("weather");
            var request = new GetSmartStoriesRequest("en-US", new List<SmartStoryRequest>
            {
                new SmartStoryRequest("17", "Springfield", 1, "39.781721", "-89.650148", "18900512"),
                new SmartStoryRequest("42", "", 2, null, null, "19011103"),
            });

            // ToDictionary throws on a repeated Rid, so this step also checks that no fact gets
            // two answers.
            var answers = (await new SmartStoriesApi(configuration).SmartStoriesAsync(request)).List.ToDictionary(a => a.Rid);

            Assert.Equal(2, answers.Count);
            Assert.Equal(SmartStoryResponse.StatusEnum.Success, answers["17"].Status);
            Assert.Contains("Springfield", answers["17"].Message);
            Assert.Contains("1890", answers["17"].Message);
            Assert.Equal(SmartStoryResponse.StatusEnum.Failed, answers["42"].Status);
        }
    }
}
