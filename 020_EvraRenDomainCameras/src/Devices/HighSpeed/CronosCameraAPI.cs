/*
 * Talks to a networked high-speed camera over its HTTP JSON control interface, addressed by IP
 * string, and converts its raw frames into BGR and grayscale buffers. Every call goes through two
 * private helpers: RestApiGetWithRetry for GETs and RestApiPost for single-shot JSON POSTs. Typed
 * getters chain ChronosGetParam into ChronosGetDecimalParam or ChronosGetStringParam, which retry
 * once on null and turn failure into -1 or null. WaitForRecordingEnd and WaitForFileSaveEnd block
 * on the /control/subscribe event stream until a notify event reports completion. The class holds
 * no instance state; only the static endpoint table is shared.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using log4net;
using EvraRen.Domain.Cameras.Devices.HighSpeed;
using EvraRen.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EvraRen.Domain.Cameras.Devices.HighSpeed
{
    internal sealed class CronosCameraAPI
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private static Dictionary<ChronosGetRequestsTypes, string> ChronosGetEndPoints = new Dictionary<ChronosGetRequestsTypes, string>()
        {
            { ChronosGetRequestsTypes.Reboot, "/control/reboot" },
            { ChronosGetRequestsTypes.GetFrame, "/cgi-bin/screenCap" },
            { ChronosGetRequestsTypes.StartLivedisplay, "/control/startLivedisplay" },
            { ChronosGetRequestsTypes.StartPlayback, "/control/startPlayback" },
            { ChronosGetRequestsTypes.StartRecording, "/control/startRecording" },
            { ChronosGetRequestsTypes.StopRecording, "/control/stopRecording" },
            { ChronosGetRequestsTypes.StartFileSave, "/control/startFilesave" }
        };

        internal enum ChronosGetRequestsTypes
        {
            Reboot,
            GetFrame,
            StartLivedisplay,
            StartPlayback,
            StartRecording,
            StopRecording,
            StartFileSave
        }

        /// <summary>
        /// Member names go out verbatim through ToString(), both as the URL segment after
        /// /control/p and as the JSON key of a POST body, so spelling and case must match the
        /// camera's parameter names exactly. None (0) means "no segment", which fetches the whole
        /// parameter set. GetParameters prints the camera's names in the same "name = n," shape,
        /// numbered from 1.
        /// </summary>
        internal enum ChronosParametersNames
        {
            None,
            systemTemperature,
            shippingMode,
            focusPeakingLevel,
            sensorVIncrement,
            dateTime,
            exposurePercent,
            totalSegments,
            ioMappingStopRec,
            focusPeakingColor,
            recTrigDelay,
            sensorBitDepth,
            ioMappingShutter,
            frameRate,
            playbackLength,
            ioMappingToggleClear,
            sensorVDark,
            sensorName,
            batteryCritical,
            cameraMemoryGB,
            framePeriod,
            playbackStart,
            recMaxFrames,
            ioMappingIo1,
            ioMappingIo2,
            currentGain,
            ioMappingStartRec,
            ioMappingCombAnd,
            ioMappingToggleSet,
            ioMappingToggleFlip,
            exposurePeriod,
            minFramePeriod,
            wbColor,
            sensorVMax,
            ioThresholdIo1,
            ioThresholdIo2,
            wbTemperature,
            sensorVMin,
            state,
            videoConfig,
            ioDelayTime,
            ioDetailedStatus,
            sensorMaxGain,
            overlayFormat,
            digitalGain,
            colorMatrix,
            cameraModel,
            cameraApiVersion,
            externalPower,
            batteryVoltage,
            wbCustomColor,
            disableRingBuffer,
            cameraSerial,
            sensorHIncrement,
            ioMappingTrigger,
            miscScratchPad,
            sensorPixelRate,
            sensorIso,
            playbackRate,
            recMode,
            playbackPosition,
            batteryChargeNormalized,
            cameraMaxFrames,
            totalFrames,
            cameraIdNumber,
            batteryPresent,
            recSegments,
            exposureNormalized,
            fanOverride,
            backlightEnabled,
            batteryChargePercent,
            shutterAngle,
            sensorTemperature,
            ioMapping,
            externalStorage,
            overlayEnable,
            videoState,
            networkHostname,
            ioMappingGate,
            cameraFpgaVersion,
            sensorHMin,
            currentIso,
            lastShutdownReason,
            ioSourceStatus,
            config,
            sensorHMax,
            ioOutputStatus,
            exposureMin,
            ioMappingDelay,
            powerOnWhenMainsConnected,
            videoZoom,
            exposureMax,
            ioMappingCombXor,
            calSuggested,
            overlayPosition,
            exposureMode,
            recPreBurst,
            zebraLevel,
            sensorColorPattern,
            cameraDescription,
            pmicFirmwareVersion,
            powerOffWhenMainsLost,
            ioStatusSourceIo1,
            ioStatusSourceIo2,
            ioStatusSourceIo3,
            ioMappingCombOr3,
            ioMappingCombOr1,
            videoSegments,
            cameraTallyMode,
            resolution,
            ioMappingCombOr2
        }

        /// <summary>
        /// Builds the URL, then makes up to maxRetries GETs with a 3 s timeout each and sleeps
        /// delayMs between failed attempts. Only exceptions trigger a retry, and GetResponse throws
        /// WebException for non-success HTTP statuses. Any response that arrives is returned at
        /// once, even an empty one or one containing "error". With the defaults, the worst case is
        /// three timeouts plus two 500 ms pauses, roughly 10 s, before null is returned.
        /// </summary>
        private static byte[]? RestApiGetWithRetry(string endPoint, ChronosParametersNames parameter = ChronosParametersNames.None, int maxRetries = 3, int delayMs = 500)
        {
            string sUrl = endPoint;
            if (parameter != ChronosParametersNames.None)
            {
                sUrl = endPoint + string.Format("/{0}", parameter);
            }
            // Stays null if the response has no stream; that null is then returned as a completed
            // attempt and is not retried.
            byte[] responseBytes = null;
            for (int attempt = 1; attempt <= maxRetries; attempt++)
            {
                var oReq = (HttpWebRequest)WebRequest.Create(sUrl);
                oReq.Timeout = 3000;
                oReq.Method = "GET";
                HttpWebResponse? response = null;
                try
                {
                    response = (HttpWebResponse)oReq.GetResponse();
                    using (Stream responseStream = response.GetResponseStream())
                    {
                        if (responseStream != null)
                        {
                            using (MemoryStream ms = new MemoryStream())
                            {
                                responseStream.CopyTo(ms);
                                responseBytes = ms.ToArray();
                            }
                        }
                    }

                    if (responseBytes != null && responseBytes.Length > 0)
                    {
                        string responseData = Encoding.UTF8.GetString(responseBytes);
                        // Case-insensitive substring test on the whole body, so any reply
                        // containing "error" anywhere is logged. The data is still returned to the
                        // caller unchanged.
                        if (responseData.ToLower().Contains("error"))
                        {
                            Log.Warn($"""
                            Chronos: Getting parameter error:
                             - endPoint: {sUrl}
                             - error: {responseData}
                            """);
                        }
                    }

                    return responseBytes; // SUCCESS
                }
                catch (Exception ex)
                {
                    Log.Warn($"Attempt {attempt} failed: Chronos API error\r\n - url: {sUrl}\r\n - error: {ex.Message}");
                    // On the last attempt the method gives up without sleeping. Earlier attempts
                    // pause before building a fresh request, because an HttpWebRequest cannot be
                    // reused after GetResponse.
                    if (attempt == maxRetries)
                        return null; // FINAL FAILURE
                    Thread.Sleep(delayMs);
                }
                finally
                {
                    // Runs on both the success return and the exception path, so each attempt's
                    // response is disposed before the next one starts.
                    response?.Dispose();
                }
            }
            // Reached only when maxRetries is below 1, in which case no request is made at all.
            return null;
        }

        /// <summary>
        /// Sends one POST, with no retry. With a parameter, data is wrapped as a single-key object,
        /// {"name": data}. Without one, data must itself be a Dictionary&lt;string, object&gt; and
        /// becomes the whole body; any other type throws InvalidCastException. Writing the body
        /// happens outside the try, so connection errors there reach the caller. Only errors while
        /// getting the response are logged and turned into null. An empty string means the camera
        /// replied without a stream.
        /// </summary>
        private static string? RestApiPost(string endPoint, ChronosParametersNames? parameter, Object data)
        {
            Dictionary<string, object> dataToSend = new Dictionary<string, object>();

            if(parameter != null)
            {
                // Example: parameter playbackStart with data 120 serialises to
                // {"playbackStart":120}.
                dataToSend = new Dictionary<string, object>() { { parameter.ToString(), data } };
            }
            else
            {
                dataToSend = (Dictionary<string, object>)data;
            }
            string content = JsonConvert.SerializeObject(dataToSend);
            string reply = string.Empty;
            var oReq = (HttpWebRequest)WebRequest.Create(endPoint);
            oReq.Method = "POST";
            oReq.ContentType = "application/json";
            // ContentLength is the UTF-8 byte count, matching what the StreamWriter writes.
            oReq.ContentLength = Encoding.UTF8.GetByteCount(content);
            using (var writer = new StreamWriter(oReq.GetRequestStream()))
            {
                writer.Write(content);
                writer.Flush();
                // The body must be fully flushed and the request stream closed before GetResponse,
                // or the declared ContentLength would not be met.
                writer.Close();
            }
            HttpWebResponse response = null;
            try
            {
                response = (HttpWebResponse)oReq.GetResponse();
                using (Stream responseStream = response.GetResponseStream())
                {
                    if (responseStream != null)
                    {
                        using (var streamReader = new StreamReader(responseStream))
                        {
                            reply = streamReader.ReadToEnd();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Null, as opposed to an empty string, is how callers tell a failed exchange from
                // an empty reply.
                reply = null;
                Log.Warn($"""
                            Chronos: Setting parameter error:
                             - endPoint: {endPoint}
                             - error: {ex.Message}
                            """);

            }
            finally
            {
                response?.Dispose();

            }

            // Uses the same case-insensitive "error" test as the GET path. The reply is returned
            // whether or not the warning is logged.
            if (reply != null && reply.Length > 0 && reply.ToLower().Contains("error"))
            {
                Log.Warn($"""
                            Chronos: Getting parameter error:
                             - endPoint: {endPoint}
                             - error: {reply}
                            """);
            }
            return reply;
        }

        /// <summary>
        /// Fetches /control/describe, parses it as a JSON object and writes each top-level property
        /// name with a counter starting at 1 to the console. It then blocks on Console.ReadLine
        /// until Enter is pressed, so it only suits an interactive console.
        /// </summary>
        internal static void GetParameters(string ip)
        {
            string endpoint = $"http://{ip}/control/describe";
            byte[] data = RestApiGetWithRetry(endpoint);
            var responseString = Encoding.UTF8.GetString(data);
            var obj = JObject.Parse(responseString);
            int index = 1;

            foreach (var prop in obj.Properties())
            {
                Console.WriteLine($"{prop.Name} \t= {index},");
                index++;
            }
            Console.ReadLine();
            
        }

        /// <summary>
        /// Fire-and-forget GET to the mapped path. It returns the raw body, or null after all
        /// retries fail.
        /// </summary>
        internal static byte[] ChronosRequest(string ip, ChronosGetRequestsTypes tpe)
        {
            return RestApiGetWithRetry($"http://{ip}{ChronosGetEndPoints[tpe]}");
        }

        /// <summary>
        /// The caller's dictionary becomes the entire JSON body, because RestApiPost is given a
        /// null parameter.
        /// </summary>
        internal static string? ChronosPostRequest(string ip, ChronosGetRequestsTypes tpe, Dictionary<string, object> dataToSend)
        {
            return RestApiPost($"http://{ip}{ChronosGetEndPoints[tpe]}", null, dataToSend);
        }

        /// <summary>
        /// Expects a planar YUV 4:2:0 frame: a full-size Y plane of width*height bytes, then the U
        /// and V planes at half resolution in both axes, so rawFrame needs at least
        /// width*height*3/2 bytes. Each pixel is converted with integer BT.601-style coefficients
        /// scaled by 256 and stored as B, G, R. The RGB buffer is copied into a new CountedRef
        /// frame, and a grayscale plane is then derived from it.
        /// </summary>
        internal static CountedRef<CameraFrameData> ConvertFrameToCountedRef(byte[] rawFrame, int width, int height)
        {
            byte[] rgbFrame = new byte[width * height * 3];

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int yIndex = y * width + x;
                    // Each 2x2 block of pixels shares one chroma sample. Example, width 4 and
                    // height 2: the U plane starts at 8, and pixel (x=3, y=1) gives uIndex = 8 +
                    // 0*2 + 1 = 9. The V plane starts width*height/4 = 2 bytes later, so vIndex =
                    // 11.
                    int uIndex = width * height + (y / 2) * (width / 2) + (x / 2);
                    int vIndex = uIndex + (width * height / 4);

                    byte Y = rawFrame[yIndex];
                    byte U = rawFrame[uIndex];
                    byte V = rawFrame[vIndex];

                    int C = Y - 16;
                    int D = U - 128;
                    int E = V - 128;

                    // The coefficients are the usual conversion factors times 256, and +128 rounds
                    // before the >>8. Example: Y=235, U=V=128 gives C=219 and D=E=0, so
                    // (298*219+128)>>8 = 65390>>8 = 255 for all three channels. Y=16 gives 128>>8
                    // = 0.
                    int r = Clamp((298 * C + 409 * E + 128) >> 8);           // R
                    int g = Clamp((298 * C - 100 * D - 208 * E + 128) >> 8); // G
                    int b = Clamp((298 * C + 516 * D + 128) >> 8);           // B

                    int index = (y * width + x) * 3;
                    rgbFrame[index] = (byte)b;
                    rgbFrame[index + 1] = (byte)g;
                    rgbFrame[index + 2] = (byte)r;
                }
            }

            var cr = CameraFrameData.CreateCountedRef(width, height, true);
            // cr.Value.RgbData must hold at least width*height*3 bytes, or BlockCopy throws
            // ArgumentException.
            Buffer.BlockCopy(rgbFrame, 0, cr.Value.RgbData, 0, rgbFrame.Length);
            // Convert RGB to Grayscale using weighted luminance
            for (int i = 0; i < width * height; i++)
            {
                byte b = cr.Value.RgbData[i * 3 + 0];
                byte g = cr.Value.RgbData[i * 3 + 1];
                byte r = cr.Value.RgbData[i * 3 + 2];

                // Weighted grayscale formula
                cr.Value.Data[i] = (byte)(0.299 * r + 0.587 * g + 0.114 * b);
            }



            return cr;
        }
        
        /// <summary>
        /// Keeps conversion results in byte range before the cast, since intermediate sums can fall
        /// below 0 or exceed 255. Example: -20 becomes 0 and 300 becomes 255.
        /// </summary>
        private static int Clamp(int value)
        {
            return Math.Max(0, Math.Min(255, value));
        }
       
 
        /// <summary>
        /// Returns null for a failed or empty GET. With a named parameter, it picks that key from
        /// the JSON object and unwraps it by JSON type: string, int, float, bool, or
        /// Dictionary&lt;string, object&gt; for nested objects. Other token types come back as the
        /// JToken itself, and a missing key returns null. With None, the body is returned as an
        /// unparsed string.
        /// </summary>
        internal static object ChronosGetParam(string ip, ChronosParametersNames parameter = ChronosParametersNames.None)
        {
            byte[] data = RestApiGetWithRetry($"http://{ip}/control/p", parameter);
            if ((null == data) || (0 >= data.Length))
            {
                return null;
            }
            var responseString = Encoding.UTF8.GetString(data);
            if (parameter != ChronosParametersNames.None)
            {
                var token = JObject.Parse(responseString)[parameter.ToString()];
                if (null != token)
                {
                    switch (token.Type)
                    {
                        case JTokenType.String:
                            return token.ToObject<string>();
                        case JTokenType.Integer:
                            return token.ToObject<int>();
                        case JTokenType.Float:
                            return token.ToObject<float>();
                        case JTokenType.Boolean:
                            return token.ToObject<bool>();
                        case JTokenType.Object:
                            // Nested numbers are deserialised into object as boxed long or double,
                            // which GetAoi relies on when unboxing.
                            return token.ToObject<Dictionary<string, object>>();
                    }
                }
                return token;
            }
            return responseString;
        }
        /// <summary>
        /// Makes one extra ChronosGetParam call on null, so a parameter can cost up to six HTTP
        /// attempts. Float and int values become decimal. Anything else, including strings,
        /// booleans, objects or a second null, is logged and returns -1. A real value of -1 cannot
        /// be told apart from failure. Example: frameRate 1000.5 in JSON comes back as 1000.5m.
        /// </summary>
        internal static decimal ChronosGetDecimalParam(string ip, ChronosParametersNames parameter = ChronosParametersNames.None)
        {
            object val = ChronosGetParam(ip, parameter);
            if (val == null)
            {
                val = ChronosGetParam(ip, parameter);
            }
            if (val is float)
            {
                return (decimal)(float)val;
            }
            else if (val is int)
            {
                return (int)val;
            }
            else
            {
                Log.Warn(string.Format("Unable to retrieve parameter {0} from Chronos camera at {1}.", parameter, ip));
                return -1;
            }
        }
        /// <summary>
        /// Same single extra attempt as the decimal getter, but any non-null value is accepted and
        /// turned into text with ToString(). Example: int 5 becomes "5", bool true becomes "True".
        /// Null is returned only after both attempts fail.
        /// </summary>
        internal static string ChronosGetStringParam(string ip, ChronosParametersNames parameter = ChronosParametersNames.None)
        {
            object val = ChronosGetParam(ip, parameter);
            if (val == null)
            {
                val = ChronosGetParam(ip, parameter);
            }
            if (val == null)
            {
                Log.Warn(string.Format("Unable to retrive parameter {0} from Chronos camera at {1}.", parameter, ip));
                return null;
            }
            return val.ToString();
        }
        /// <summary>
        /// Posts {"name": value} to /control/p once. It returns the reply text, or null when the
        /// response could not be read.
        /// </summary>
        internal static string? ChronosPostParam(string ip, ChronosParametersNames parameter, object value)
        {
            return RestApiPost($"http://{ip}/control/p", parameter, value);
        }

        internal static decimal GetActualFps(string ip)
        {
            return ChronosGetDecimalParam(ip, ChronosParametersNames.frameRate);
        }
        /// <summary>
        /// Divides 1_000_000_000 by the minimum frame period, treating the period as nanoseconds.
        /// Example: 1,000,000 gives 1000 fps. A non-positive period, including the -1 failure
        /// value, returns -1 instead of dividing.
        /// </summary>
        internal static decimal GetMaximalFps(string ip)
        {
            var resPeriod = ChronosGetDecimalParam(ip, ChronosParametersNames.minFramePeriod);
            if (resPeriod <= 0)
            {
                return -1;
            }
            else
            {
                return 1_000_000_000/resPeriod;
            }
        }
        /// <summary>
        /// The decimal is cast to float so it serialises as a JSON number. Example: 500m is posted
        /// as {"frameRate":500.0}. The reply is discarded.
        /// </summary>
        internal static void SetFps(string ip, decimal fps)
        {
            ChronosPostParam(ip, ChronosParametersNames.frameRate, (float)fps);
        }

        /// <summary>
        /// Null when both read attempts fail.
        /// </summary>
        internal static string GetModel(string ip)
        {
            return ChronosGetStringParam(ip, ChronosParametersNames.cameraModel);
        }
        internal static string GetSerialNumber(string ip)
        {
            return ChronosGetStringParam(ip, ChronosParametersNames.cameraSerial);
        }

        /// <summary>
        /// Reads the nested resolution object, with up to two ChronosGetParam calls. If both fail,
        /// it returns Rectangle(-1, -1, -1, -1). A value that is not a JSON object fails the
        /// Dictionary cast with InvalidCastException.
        /// </summary>
        internal static Rectangle GetAoi(string ip)
        {
            Dictionary<string, object> res = null;
            res = (Dictionary<string, object>)ChronosGetParam(ip, ChronosParametersNames.resolution);
            if (res == null)
            {
                res = (Dictionary<string, object>)ChronosGetParam(ip, ChronosParametersNames.resolution);
                if (res == null)
                {
                    Log.Warn("Unable to retrive AOI from Chronos camera at " + ip + ".");
                    return new Rectangle(-1, -1, -1, -1);
                }
            }
            // Unboxing with (long) requires the boxed Int64 that nested JSON integers deserialise
            // to. A missing key throws KeyNotFoundException.
            long vOffset = (long)res["vOffset"];
            long hOffset = (long)res["hOffset"];
            long vRes = (long)res["vRes"];
            long hRes = (long)res["hRes"];
            // X comes from hOffset and Y from vOffset. SetAoi takes them the other way round (X as
            // vOffset), and the Aoi setter swaps them to match.
            return new Rectangle((int)hOffset, (int)vOffset, (int)hRes, (int)vRes);
        }
        /// <summary>
        /// Posts all four values nested under one key, as
        /// {"resolution":{"vOffset":..,"hOffset":..,"vRes":..,"hRes":..}}. Example: Rectangle(0,
        /// 32, 1280, 1024) sends vOffset 0, hOffset 32, vRes 1024, hRes 1280.
        /// </summary>
        internal static void SetAoi(string ip, Rectangle aoi)
        {
            var dict = new Dictionary<string, object>
             {
                { "vOffset", aoi.X },
                { "hOffset", aoi.Y },
                { "vRes", aoi.Height },
                { "hRes", aoi.Width }
             };
            ChronosPostParam(ip, ChronosParametersNames.resolution, dict);
        }

        /// <summary>
        /// Returns -1 when the value cannot be read as a number.
        /// </summary>
        internal static decimal GetActualNormalizedExposure(string ip)
        {
            return ChronosGetDecimalParam(ip, ChronosParametersNames.exposureNormalized);
        }
        /// <summary>
        /// The exposure limits share the -1 failure value, so check for it before using them as a
        /// range.
        /// </summary>
        internal static decimal GetMaximalExposure(string ip)
        {

            return ChronosGetDecimalParam(ip, ChronosParametersNames.exposureMax);
        }
        internal static decimal GetMinimalExposure(string ip)
        {
            return ChronosGetDecimalParam(ip, ChronosParametersNames.exposureMin);
        }
        /// <summary>
        /// Cast to float so the value serialises as a JSON number. The reply is discarded.
        /// </summary>
        internal static void SetNormalizedExposure(string ip, decimal normalizedExposure)
        {
            ChronosPostParam(ip, ChronosParametersNames.exposureNormalized, (float)normalizedExposure);
        }

        /// <summary>
        /// Width and height are read by separate requests. Either one failing yields -1 in that
        /// dimension only.
        /// </summary>
        internal static Size GetMaxFrameSize(string ip)
        {
            int width = (int)ChronosGetDecimalParam(ip, ChronosParametersNames.sensorHMax);
            int height = (int)ChronosGetDecimalParam(ip, ChronosParametersNames.sensorVMax);
            return new Size(width, height);
        }

        /// <summary>
        /// The response body is discarded, so failures show only in the log.
        /// </summary>
        internal static void StartLiveDisplay(string ip)
        {
            ChronosRequest(ip, ChronosGetRequestsTypes.StartLivedisplay);
        }

        internal static void StartPlayback(string ip)
        {
            ChronosRequest(ip, ChronosGetRequestsTypes.StartPlayback);
        }

        //____________________________________________________________
        internal static int GetPlaybackPosition(string ip)
        {
            // The (int) cast truncates toward zero. A failed read gives -1.
            return (int)ChronosGetDecimalParam(ip, ChronosParametersNames.playbackPosition);
        }
        internal static void SetPlaybackPosition(string ip, int index)
        {
            // Posted as a JSON integer under playbackPosition.
            ChronosPostParam(ip, ChronosParametersNames.playbackPosition, index);
        }
        //____________________________________________________________
        internal static int GetPlaybackStart(string ip)
        {
            // Part of the window that StartDownloadToSmb sets before saving a file.
            return (int)ChronosGetDecimalParam(ip, ChronosParametersNames.playbackStart);
        }
        internal static void SetPlaybackStart(string ip, int index)
        {
            ChronosPostParam(ip, ChronosParametersNames.playbackStart, index);
        }
        //____________________________________________________________
        internal static int GetPlaybackLength(string ip)
        {
            // -1 on a failed read, as with the other integer getters.
            return (int)ChronosGetDecimalParam(ip, ChronosParametersNames.playbackLength);
        }
        internal static void SetPlaybackLength(string ip, int value)
        {
            ChronosPostParam(ip, ChronosParametersNames.playbackLength, value);
        }
        
        /// <summary>
        /// Fire-and-forget. WaitForRecordingEnd observes when recording finishes and how many
        /// frames were captured.
        /// </summary>
        internal static void StartRecording(string ip)
        {
            ChronosRequest(ip, ChronosGetRequestsTypes.StartRecording);
        }
        /// <summary>
        /// Same fire-and-forget pattern as StartRecording. The response is ignored.
        /// </summary>
        internal static void StopRecording(string ip)
        {
            ChronosRequest(ip, ChronosGetRequestsTypes.StopRecording);
        }

        /// <summary>
        /// Truncated to int. Returns -1 if the read fails.
        /// </summary>
        internal static int GetCameraMaxFrames(string ip)
        {
            return (int)ChronosGetDecimalParam(ip, ChronosParametersNames.cameraMaxFrames);
        }
       
        /// <summary>
        /// The sensor increment and limit getters all truncate to int and return -1 on failure.
        /// </summary>
        internal static int GetSensorHIncrement(string ip)
        {
            return (int)ChronosGetDecimalParam(ip, ChronosParametersNames.sensorHIncrement);
        }
        internal static int GetSensorVIncrement(string ip)
        {
            return (int)ChronosGetDecimalParam(ip, ChronosParametersNames.sensorVIncrement);
        }

        internal static int GetSensorVMax(string ip)
        {
            return (int)ChronosGetDecimalParam(ip, ChronosParametersNames.sensorVMax);
        }
        internal static int GetSensorVMin(string ip)
        {
            return (int)ChronosGetDecimalParam(ip, ChronosParametersNames.sensorVMin);
        }

        internal static int GetSensorHMax(string ip)
        {
            return (int)ChronosGetDecimalParam(ip, ChronosParametersNames.sensorHMax);
        }
        internal static int GetSensorHMin(string ip)
        {
            return (int)ChronosGetDecimalParam(ip, ChronosParametersNames.sensorHMin);
        }

        /// <summary>
        /// The fractional part of the maximum gain is dropped by the int cast, unlike
        /// GetCurrentGain, which keeps decimal.
        /// </summary>
        internal static int GetSensorMaxGain(string ip)
        {
            return (int)ChronosGetDecimalParam(ip, ChronosParametersNames.sensorMaxGain);
        }
        internal static decimal GetCurrentGain(string ip)
        {
            return ChronosGetDecimalParam(ip, ChronosParametersNames.currentGain);
        }
        /// <summary>
        /// Cast to float for a JSON number, like the other setters.
        /// </summary>
        internal static void SetCurrentGain(string ip, decimal val)
        {
            ChronosPostParam(ip, ChronosParametersNames.currentGain, (float)val);
        }

        /// <summary>
        /// Blocks until a notify event reports state "idle" together with totalFrames, then returns
        /// that count. The event stream is read line by line. "event:" lines set the type and clear
        /// the data, and "data:" lines are appended. If the stream ends or an IOException occurs,
        /// the subscription is reopened immediately. Other exceptions, such as a WebException from
        /// GetResponse, escape to the caller. There is no timeout or cancellation.
        /// </summary>
        internal static long WaitForRecordingEnd(string ip)
        {
            string endpoint = $"http://{ip}/control/subscribe";
            long totalFrames = 0;
            bool isDone = false;
            string eventType = "";
            string eventData = "";
            while (!isDone)
            {
                try
                {
                    var request = (HttpWebRequest)WebRequest.Create(endpoint);
                    // -1 is Timeout.Infinite. Otherwise HttpWebRequest's default 100 s Timeout and
                    // 300 s ReadWriteTimeout would abort a long recording wait.
                    request.Timeout = -1; // Important for long-running streams
                    request.ReadWriteTimeout = -1;
                    request.KeepAlive = true;
                    request.AllowReadStreamBuffering = false;

                    using (var response = (HttpWebResponse)request.GetResponse())
                    using (var stream = response.GetResponseStream())
                    using (var reader = new StreamReader(stream))
                    {
                        while (!reader.EndOfStream && !isDone)
                        {
                            var line = reader.ReadLine().Trim();

                            if (line != null && line.StartsWith("event:"))
                            {
                                // Substring(6) drops the "event:" prefix. Example: "event: notify"
                                // becomes "notify".
                                eventType = line.Substring(6).Trim();
                                eventData = "";  // reset accumulator
                            }

                            // Fragments are joined with no separator, so a JSON object split over
                            // several data lines is rebuilt. Example: "data: {\"state\":" followed
                            // by "data: \"idle\"}" becomes {"state":"idle"}.
                            if (line != null && line.StartsWith("data:"))
                            {
                                // Accumulate data
                                eventData += line.Substring(5).Trim();
                            }

                            // Process and respond immediately
                            if (eventType == "notify")
                            {
                                // Parsing is attempted after every line once the type is notify,
                                // including the event line itself with empty data. That parse
                                // throws and is swallowed, so incomplete data simply waits for
                                // more lines.
                                try
                                {
                                    JObject obj = JObject.Parse(eventData);

                                    var keys = obj.Properties().Select(p => p.Name);

                                    // Check for 'state' == "idle" with a frame count
                                    if (keys.Contains("state") && (string)obj["state"] == "idle" && keys.Contains("totalFrames"))
                                    {
                                        try
                                        {
                                            // If the long conversion throws, the int conversion is
                                            // tried instead. An exception from that falls to the
                                            // surrounding catch, leaving isDone false.
                                            totalFrames = (long)obj["totalFrames"];
                                        }
                                        catch
                                        {
                                            totalFrames = (int)obj["totalFrames"];
                                        }
                                        // Ends both the line loop and the reconnect loop.
                                        isDone = true;
                                    }

                                    // Reset to allow new events
                                    eventType = "";
                                    // Only reached after a notify parses but is not the end
                                    // condition. Clearing both fields keeps the next event from
                                    // being appended to this one.
                                    eventData = "";
                                }
                                catch (Exception ex)
                                {
                                    // JSON fragment, wait for more data if needed
                                }
                            }
                        }
                    }
                }
                catch (IOException ex)
                {
                    // The error is reported to both console and log. The outer loop then
                    // reconnects without any delay.
                    Console.WriteLine("Error: " + ex.Message);
                    Log.Warn("Chronos error IOException while subscribe for events for " + string.Format("{0}: {1} \r\n -> Reseting subscription", ip, ex));
                }
            }

            return totalFrames;
        }

        /// <summary>
        /// Uses the same event-stream reading as WaitForRecordingEnd. It returns true as soon as
        /// any notify carries a videoState other than "filesave", whenever that event arrives.
        /// IOException or end of stream reopens the subscription. Other exceptions propagate to the
        /// caller.
        /// </summary>
        internal static bool WaitForFileSaveEnd(string ip)
        {
            string endpoint = $@"http://{ip}/control/subscribe";

            bool isDone = false;
            string eventType = "";
            string eventData = "";
            while (!isDone)
            {
                try
                {
                    var request = (HttpWebRequest)WebRequest.Create(endpoint);
                    request.Timeout = -1; // Important for long-running streams
                    request.ReadWriteTimeout = -1;
                    request.KeepAlive = true;
                    request.AllowReadStreamBuffering = false;

                    using (var response = (HttpWebResponse)request.GetResponse())
                    using (var stream = response.GetResponseStream())
                    using (var reader = new StreamReader(stream))
                    {
                        while (!reader.EndOfStream && !isDone)
                        {
                            var line = reader.ReadLine().Trim();

                            if (line != null && line.StartsWith("event:"))
                            {
                                eventType = line.Substring(6).Trim();
                                eventData = "";  // reset accumulator
                            }

                            if (line != null && line.StartsWith("data:"))
                            {
                                // Accumulate data
                                eventData += line.Substring(5).Trim();
                            }

                            // Process and respond immediately
                            if (eventType == "notify")
                            {
                                try
                                {
                                    JObject jObj = JObject.Parse(eventData);

                                    var keys = jObj.Properties().Select(p => p.Name);

                                    // Check for 'videoState' leaving "filesave"
                                    if (keys.Contains("videoState") && (string)jObj["videoState"] != "filesave")
                                    {
                                        // Returning from inside the using blocks still disposes
                                        // the reader, stream and response.
                                        return true;
                                    }

                                    // Reset to allow new events
                                    eventType = "";
                                    eventData = "";
                                }
                                catch (Exception ex)
                                {
                                    // JSON fragment, wait for more data if needed
                                }
                            }

                        }
                    }
                }
                catch (IOException ex)
                {
                    Console.WriteLine("Error: " + ex.Message);
                    Log.Warn("Chronos error IOException while subscribe for events for " + string.Format("{0}: {1} \r\n -> Reseting subscription", ip, ex));
                }
            }

            return false;
        }

        /// <summary>
        /// Sets the playback start and length first, then posts startFilesave with the encoding
        /// options and the same start and length in the body. Example: startFrame 100, len 500
        /// posts playbackStart 100 and playbackLength 500, then a body with "start":100 and
        /// "length":500. It returns without waiting, and WaitForFileSaveEnd detects completion. The
        /// replies to all three posts are discarded.
        /// </summary>
        internal static void StartDownloadToSmb(string ip, int startFrame, int len, string fileName)
        {
            Dictionary<string, object> param = new Dictionary<string, object>()
            {
                { "device", "smb"},
                { "format", "h264"},
                { "filename", fileName},
                { "start", startFrame},
                { "length", len},
                { "bitrate", 40_000_000 },
                { "framerate", 60}
            };

            SetPlaybackStart(ip, startFrame);
            SetPlaybackLength(ip, len);
            ChronosPostRequest(ip, ChronosGetRequestsTypes.StartFileSave, param);
        }
    }

}
