/*
 * Copies an image's URL and size from ImageInfo values onto DevExpress image properties, and can
 * also set a disabled-state URL. The string overload looks up both infos through
 * ImageLoader.Instance and passes them to the three-argument overload. The two-argument overload
 * also lands there, passing ImageInfo.Empty so no disabled image is set.
 */
using System.Web.UI.WebControls;
using DevExpress.ExpressApp.Utils;
using DevExpress.Web.ASPxClasses;
namespace DevExpress.ExpressApp.Web {
    public static class ASPxImageHelper {
        public static void SetImageProperties(ImageProperties properties, ImageInfo imageInfo) {
            SetImageProperties(properties, imageInfo, ImageInfo.Empty);
        }
        public static void SetImageProperties(ImageProperties properties, ImageInfo imageInfo, ImageInfo disabledImageInfo) {
            // An empty info leaves the existing URL, height and width as they are rather than
            // clearing them.
            if(!imageInfo.IsEmpty) {
                properties.Url = imageInfo.ImageUrl;
                properties.Height = imageInfo.Height;
                properties.Width = imageInfo.Width;
            }
            if(!disabledImageInfo.IsEmpty) {
                // Only the item and button image property types have UrlDisabled, so for any other
                // subtype the disabled info is ignored.
                if(properties is ItemImageProperties) {
                    ((ItemImageProperties)properties).UrlDisabled = disabledImageInfo.ImageUrl;
                }
                else if(properties is ButtonImageProperties) {
                    ((ButtonImageProperties)properties).UrlDisabled = disabledImageInfo.ImageUrl;
                }
            }
        }
        public static void SetImageProperties(ImageProperties properties, string imageName) {
            if(!string.IsNullOrEmpty(imageName)) {
                // A null or empty name changes nothing. Otherwise the lookup with true gives the
                // main image and the lookup with false gives the disabled one.
                ImageInfo imageInfo = ImageLoader.Instance.GetImageInfo(imageName, true);
                ImageInfo disabledImageInfo = ImageLoader.Instance.GetImageInfo(imageName, false);
                SetImageProperties(properties, imageInfo, disabledImageInfo);
            }
        }
    }
}
