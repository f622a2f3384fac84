/*
 * Shows big banners as a sliding carousel with page dots, previous and next buttons, and a
 * five-second auto-advance that pauses while the mouse is over it. The constructor fetches the
 * banner list through CarouselController and fills parallel arrays of background images, title
 * images and links. If that step throws, the arrays stay null and Loaded sets nothing up. Loaded
 * builds the dots and shows the first banner, and Move alternates between two button pairs and two
 * storyboards. A banner click opens its link in chrome.exe, wrapped in a redirection URL built
 * from AppData when a credential exists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Newtonsoft.Json;
using pritania.API;
using pritania.Controllers;
using pritania.Utils;
using Log = pritania.Utils.Log;

namespace pritania.Controls
{
    /// <summary>
    /// CarouselControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CarouselControl
    {
        /// <summary>
        /// Drives the automatic advance. It is started on Loaded and on mouse leave, and stopped on
        /// mouse enter and on unload.
        /// </summary>
        private readonly DispatcherTimer _tmr = new DispatcherTimer();
        /// <summary>
        /// All three arrays are sized to the cell count and share an index. An image slot stays
        /// null when every download attempt for it throws.
        /// </summary>
        private Image[] _bannerImages;
        private Image[] _bannerImagesTexts;
        private string[] _bannerLinks;

        /// <summary>
        /// Index of the banner on screen, shared by Move, UpdatePageIndicator and both click
        /// handlers.
        /// </summary>
        private int _currentPageIndex;

        /// <summary>
        /// Holds one dot per banner, filled once in Loaded; UpdatePageIndicator indexes it by
        /// banner position.
        /// </summary>
        private readonly List<Image> _pageIndicators = new List<Image>();
        private readonly Uri _pageIndicatorSelectedUri = new Uri(@"pack://application:,,,/Images/Carousel/page_indicator_on.png", UriKind.RelativeOrAbsolute);
        private readonly Uri _pageIndicatorUri = new Uri(@"pack://application:,,,/Images/Carousel/page_indicator_off.png", UriKind.RelativeOrAbsolute);
        private readonly CarouselController controller;
        private BigBannerResult result;

        public CarouselControl()
        {
            controller = new CarouselController();
            var mainWindowTime = Stopwatch.StartNew();
            try
            {
                // Runs synchronously in the constructor, so creating the control waits for the
                // server request.
                result = controller.FetchBigBanners(AppData.Credential, Constants.PooqzoneType);
                Log.WriteDALDATECLog("서버 배너 결과:" + JsonConvert.SerializeObject(result), false);
                // If the fetch returned null or has no cell list, this throws; the catch below
                // logs it, the arrays stay null and Loaded returns early with no banners.
                var length = result.Band.CellList.Length;

                Log.WriteDALDATECLog("서버 배너 목록갯수:" + length, false);

                _bannerImages = new Image[length];
                _bannerImagesTexts = new Image[length];
                _bannerLinks = new string[length];
                for (var i = 0; i < length; i++)
                {
                    var url = string.Empty;
                    // Up to three attempts, and the first success breaks out. Each attempt rereads
                    // the URL from the cell, so a missing field throws on all three.
                    for (var j = 0; j < 3; j++)
                    {
                        Log.WriteDALDATECLog("배너[" + i + "] 다운로드 " + (j + 1) + "번째 시도.", false);
                        try
                        {
                            //2020-12-03 배너 이미지 (landscape와 background 필드)
                            url = result.Band.CellList[i].Image.Landscape.Background;
                            if (!url.Contains("://"))
                                url = "http://" + url;

                            var image = new Image
                            {
                                Source = new BitmapImage(new Uri(url)),
                                Stretch = Stretch.UniformToFill,
                                VerticalAlignment = VerticalAlignment.Center
                            };

                            Log.WriteDALDATECLog("배너[" + i + "] 다운로드:" + url + " 완료", false);

                            _bannerImages[i] = image;
                            break;
                        }
                        catch (Exception exception)
                        {
                            Log.WriteDALDATECLog("배너[" + i + "] 다운로드:" + url + " 실패", false);
                            Log.WriteDALDATECLog("배너이미지 다운로드 실패: " + exception.Message, false);
                            Log.WriteDALDATECLog("-------------------------------------------------", false);
                        }
                    }

                    var textUrl = string.Empty;
                    // Same three-attempt pattern for the title image, filling the matching slot of
                    // the text array.
                    for (var j = 0; j < 3; j++)
                    {
                        Log.WriteDALDATECLog("배너텍스트[" + i + "] 다운로드 " + (j + 1) + "번째 시도.", false);
                        try
                        {
                            //2020-12-03 배너 타이틀 (landscape와 text 필드) 이미지
                            textUrl = result.Band.CellList[i].Image.Landscape.Text;
                            if (!textUrl.Contains("://"))
                                textUrl = "http://" + textUrl;

                            var image = new Image
                            {
                                Source = new BitmapImage(new Uri(textUrl)),
                                Stretch = Stretch.UniformToFill,
                                VerticalAlignment = VerticalAlignment.Center
                            };

                            Log.WriteDALDATECLog("배너텍스트[" + i + "] 다운로드:" + textUrl + " 완료", false);

                            _bannerImagesTexts[i] = image;
                            break;
                        }
                        catch (Exception exception)
                        {
                            Log.WriteDALDATECLog("배너텍스트[" + i + "] 다운로드:" + textUrl + " 실패", false);
                            Log.WriteDALDATECLog("배너텍스트 다운로드 실패: " + exception.Message, false);
                            Log.WriteDALDATECLog("-------------------------------------------------", false);
                        }
                    }


                    // A cell with no "on-navigation" event leaves its link null.
                    _bannerLinks[i] = result.Band.CellList[i].Events?.Where(e => e.Type == "on-navigation").FirstOrDefault()
                        ?.URL;
                }

                if (_bannerImages.Length < length)
                {
                    Log.WriteDALDATECLog("배너 다운로드를 실패하였습니다.", false);
                }
                else
                {
                    Log.WriteDALDATECLog("배너 다운로드가 완료되었습니다.", false);
                }
            }
            catch (Exception exception)
            {
                Log.WriteDALDATECLog("배너 다운로드를 실패하였습니다. " + exception.Message, false);
            }


            mainWindowTime.Stop();
            Log.WriteDALDATECLog("소요시간" + mainWindowTime.ElapsedMilliseconds + "(msec)", false);
            // InitializeComponent runs only after the fetch, so the named parts used by Loaded and
            // Move exist from here on; the event handlers are attached after it.
            InitializeComponent();

            Loaded += UserControl1_Loaded;
            Unloaded += UserControl1_Unloaded;

            MouseEnter += UserControl1_MouseEnter;
            MouseLeave += UserControl1_MouseLeave;
        }

        private void UserControl1_MouseEnter(object sender, MouseEventArgs e)
        {
            StopTimer();
        }

        private void UserControl1_MouseLeave(object sender, MouseEventArgs e)
        {
            StartTimer();
        }

        private void UserControl1_Loaded(object sender, RoutedEventArgs e)
        {
            // Null means the fetch step failed, so no dots, content or timer are set up.
            if (_bannerImages == null) return;

            // In the designer nothing is built.
            if (!DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                // These two bitmaps only serve as each dot's first source; UpdatePageIndicator
                // replaces every dot's source right after the loop.
                var pageIndicator = new BitmapImage();
                pageIndicator.BeginInit();
                pageIndicator.UriSource = _pageIndicatorUri;
                pageIndicator.EndInit();

                var pageIndicatorSelected = new BitmapImage();
                pageIndicatorSelected.BeginInit();
                pageIndicatorSelected.UriSource = _pageIndicatorSelectedUri;
                pageIndicatorSelected.EndInit();

                var stackPanel = new StackPanel
                {
                    Orientation = Orientation.Horizontal,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Margin = new Thickness(30, 0, 0, 9)
                };

                // Each dot is 4 by 4 with a 4-unit right gap, so 5 banners take 5 × 8 = 40 units
                // after the 30-unit left margin.
                for (var i = 0; i < _bannerImages.Length; i++)
                {
                    var page = new Image
                    {
                        Source = pageIndicator,
                        Width = 4,
                        Height = 4,
                        Margin = new Thickness(0, 0, 4, 0)
                    };
                    stackPanel.Children.Add(page);
                    _pageIndicators.Add(page);
                }

                bottomRow.Children.Add(stackPanel);

                UpdatePageIndicator();

                // With a zero-length list, the dot row is added empty and the method returns
                // before any content or timer is set.
                if (_bannerImages == null || _bannerImages.Length < 1) return;

                // Index 0 is shown in the current pair first.
                currentBanner.Content = _bannerImages[_currentPageIndex];
                currentBannerText.Content = _bannerImagesTexts[_currentPageIndex];

                StartTimer();
            }
        }

        private void UserControl1_Unloaded(object sender, RoutedEventArgs e)
        {
            StopTimer();
        }

        private void StartTimer()
        {
            try
            {
                if (_tmr == null) return;
                // The interval is five seconds and is set again on every start.
                _tmr.Interval = new TimeSpan(0, 0, 0, 0, 5000);
                // Detaching before attaching keeps exactly one Tick handler however often
                // StartTimer runs, so repeated mouse leaves do not speed up the rotation.
                _tmr.Tick -= Timer_Tick;
                _tmr.Tick += Timer_Tick;
                _tmr.Start();
            }
            catch (Exception e)
            {
                Log.WriteDALDATECLog("타이머 오류." + e.Message, false);
                Log.WriteDALDATECLog("-------------------------------------------------", false);
            }
        }

        private void StopTimer()
        {
            try
            {
                _tmr.Stop();
            }
            catch (Exception e)
            {
                Log.WriteDALDATECLog("타이머 오류." + e.Message, false);
                Log.WriteDALDATECLog("-------------------------------------------------", false);
            }
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            Move(Direction.Right);
        }

        /// <summary>
        /// The current banner's opacity decides which pair receives the new banner. When it is
        /// fully opaque, the next pair is filled and NextStoryboard runs. Otherwise the current
        /// pair is reused with CurrentStoryboard, so the two pairs alternate on each move.
        /// </summary>
        private void Move(Direction direction)
        {
            if (_bannerImages == null) return;

            Button nextBannerBtn;
            Button nextBannerTextBtn;

            Storyboard storyboard;

            if (currentBanner.Opacity == 1)
            {
                nextBannerBtn = nextBanner;
                nextBannerTextBtn = nextBannerText;
                storyboard = (Storyboard) FindResource("NextStoryboard");
            }
            else
            {
                nextBannerBtn = currentBanner;
                nextBannerTextBtn = currentBannerText;
                storyboard = (Storyboard) FindResource("CurrentStoryboard");
            }

            // With a single banner the index never changes and no animation starts, though the dot
            // refresh and offsets below still run.
            if (_bannerImages.Length > 1)
            {
                _currentPageIndex = GetNextIndex(direction);
                nextBannerBtn.Content = _bannerImages[_currentPageIndex];
                nextBannerTextBtn.Content = _bannerImagesTexts[_currentPageIndex];
            }

            // The offsets below follow the control's current width. Moving right with ActualWidth
            // 800, children 1 and 2 start at 800 and children 3 and 4 end at -800; moving left
            // flips the signs. Child 0 keeps its values from the resource.
            UpdatePageIndicator();

            ((DoubleAnimation) storyboard.Children[1]).From = direction == Direction.Right
                ? ActualWidth
                : ActualWidth * -1;
            ((DoubleAnimation) storyboard.Children[2]).From = direction == Direction.Right
                ? ActualWidth
                : ActualWidth * -1;
            ((DoubleAnimation) storyboard.Children[3]).To = direction == Direction.Right
                ? ActualWidth * -1
                : ActualWidth;
            ((DoubleAnimation) storyboard.Children[4]).To = direction == Direction.Right
                ? ActualWidth * -1
                : ActualWidth;

            if (_bannerImages.Length > 1)
            {
                storyboard.Begin();
            }
        }

        /// <summary>
        /// Moving right, the pre-increment changes _currentPageIndex itself and the modulo wraps
        /// it, so with 3 banners index 2 becomes 3 and 0 is returned. Moving left, index 0 wraps to
        /// 2 and any other index drops by one. Move stores the result back into _currentPageIndex.
        /// </summary>
        private int GetNextIndex(Direction direction)
        {
            var nextIndex = 0;
            if (direction == Direction.Right)
            {
                nextIndex = ++_currentPageIndex % _bannerImages.Length;
            }
            else
            {
                nextIndex = _currentPageIndex - 1 < 0 ? _bannerImages.Length - 1 : _currentPageIndex - 1;
            }

            return nextIndex;
        }

        private void UpdatePageIndicator()
        {
            // The loop runs over the banner count, which equals the dot count because Loaded built
            // one dot per banner; every call creates fresh bitmaps for all dots.
            for (var i = 0; i < _bannerImages.Length; i++)
            {
                _pageIndicators[i].Source = i == _currentPageIndex
                    ? new BitmapImage(_pageIndicatorSelectedUri)
                    : new BitmapImage(_pageIndicatorUri);
            }
        }

        private void PrevButton_Click(object sender, RoutedEventArgs e)
        {
            Move(Direction.Left);
        }

        private void NextButton_Click(object sender, RoutedEventArgs e)
        {
            Move(Direction.Right);
        }

        /// <summary>
        /// Both banner buttons open the link at _currentPageIndex, which is the banner on screen
        /// whichever pair shows it. Redirection is used unless the stored credential is "none".
        /// </summary>
        private void CurrentBanner_Click(object sender, RoutedEventArgs e)
        {
            OpenURLWithChrome(_bannerLinks[_currentPageIndex], Utils.AppData.Credential != "none");
        }

        private void NextBanner_Click(object sender, RoutedEventArgs e)
        {
            OpenURLWithChrome(_bannerLinks[_currentPageIndex], Utils.AppData.Credential != "none");
        }

        private void OpenURLWithChrome(string URL, bool useRedirection = false)
        {
            try
            {
                // A banner without a link opens nothing.
                if (URL == null) return;

                if (!URL.Contains("://"))
                    URL = "https://" + URL;

                // The target is escaped with Uri.EscapeDataString so its own query string survives
                // inside targetUrl; uno, credential and the other AppData values are appended as
                // they are.
                if (useRedirection)
                {
                    URL = "https://member.streaming-service.example/zone/autocheck?uno=" + AppData.Uno + "&credential=" +
                          AppData.Credential + "&targetUrl=" + Uri.EscapeDataString(URL) + "&isPlayycomic=" + AppData.IsPlayycomic +
                          "&agencyname=" + AppData.AgencyName + "&pooqzonetype=" + Constants.PooqzoneType + "&isPlayymovie=" + AppData.IsPlayymovie;
                }

                // Quotes inside the URL become %22 and the whole URL is wrapped in quotes, so it
                // reaches chrome.exe as one argument; the log line masks the credential.
                Process.Start("chrome.exe", "\"" + URL.Replace("\"", "%22") + "\"");
                Log.WriteDALDATECLog("OPEN: " + URL.Replace("credential=" + AppData.Credential, "credential=****"), false);
            }
            catch (Win32Exception ex)
            {
                // Process.Start throws Win32Exception when the executable cannot be started. In
                // that case the user is told, the error is logged and a download page is opened
                // with the default handler. Other exception types are not caught here.
                Log.WriteDALDATECLog("크롬이 설치되어있지 않거나 오류가 발생하였습니다.", false);
                MessageBoxEx.Util.MessageBoxEx.Show("크롬 브라우저를 이용해 주시길 바랍니다.", "안내",
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Information);
                Log.WriteDALDATECLog("크롬브라우저 오류: " + ex.ToString(), false);
                Process.Start("https://www.google.com.au/chrome/");
            }
        }

        /// <summary>
        /// Right advances with wrap-around; Left steps back, also wrapping.
        /// </summary>
        private enum Direction { Left, Right }
    }
}
