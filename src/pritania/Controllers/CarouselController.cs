/*
 * Thin pass-through that creates a new UIServiceApi per call and returns its big-banner result,
 * which is null on failure.
 */
using System.Net.Http;
using pritania.API;

namespace pritania.Controllers
{
    public class CarouselController
    {
        public BigBannerResult FetchBigBanners(string credential, string pooqzoneType)
        {
            var uiserviceApi = new UIServiceApi();
            return uiserviceApi.FetchBigBanners(credential, pooqzoneType);
        }
    }
}
