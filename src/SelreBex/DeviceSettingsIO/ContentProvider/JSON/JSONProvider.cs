/*
 * Reads single values over HTTP from a server that answers with JSON text, and converts each one
 * into a typed ContentItem. Init must run first to create the HttpClient with its base address and
 * timeout. Every getter calls getJSONValueAsync, which fetches the URL and takes the text after
 * the colon on the last line that holds a 'value' key. If checkAbortCondition reports a failed
 * fetch, the getter returns that state with a fixed fallback value. Otherwise it parses the text
 * and returns ParsingError with the fallback if parsing fails.
 */
using SelreBex.Logging;
using System;
using System.Globalization;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Headers;

namespace SelreBex.DeviceSettingsIO.ContentProvider.JSON
{
    /// <summary>
    /// Downloads values from the server via JSON
    /// </summary>
    public class JSONProvider : IDisposable
    {
        /// <summary>
        /// Makes Dispose release the client only once.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// Http client for content
        /// </summary>
        private HttpClient _client;

        /// <summary>
        /// Initializes the client
        /// </summary>
        /// <param name="ip">Base IP</param>
        /// <param name="timeout">Request Timeout</param>
        public void Init(IPAddress ip, double timeout = 5000)
        {
            // When Init is called again, the previous client is disposed before the new one
            // replaces it.
            if (_client != null)
            {
                _client.Dispose();
                Thread.Sleep(100);
            }

            _client = new HttpClient
            {
                BaseAddress = new Uri($"http://{ip}/")
            };

            _client.DefaultRequestHeaders.Accept.Clear();
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            // The timeout is in milliseconds, so the default 5000 allows 5 seconds per request. An
            // expired request surfaces as a TaskCanceledException, which getJSONValueAsync reports
            // as Timeout.
            _client.Timeout = TimeSpan.FromMilliseconds(timeout);
            Thread.Sleep(100);
        }

        /// <summary>
        /// Gets the IP address from an URI
        /// </summary>
        /// <param name="url">URI</param>
        /// <param name="token">token</param>
        /// <returns>IP address</returns>
        public async Task<ContentItem<IPAddress>> GetIPAddressAsync(string url, CancellationToken token = default(CancellationToken))
        {
            // Expects a bracketed list of numbers separated by commas: '[a,b,c,d]' loses its
            // brackets and is read as a.b.c.d. A failed fetch returns IPAddress.None with the
            // fetch state. Text without brackets, or text that will not parse, gives ParsingError
            // with IPAddress.None.
            ContentItem<string> jsonValue = await getJSONValueAsync(url, token: token);

            if (checkAbortCondition(jsonValue.ResultState))
            {
                return new ContentItem<IPAddress>(jsonValue.ResultState, IPAddress.None);
            }
            else
            {
                string jsonString = jsonValue.Item;

                if (jsonString.StartsWith("[") && jsonString.EndsWith("]"))
                {
                    try
                    {
                        IPAddress ip = IPAddress.Parse(jsonString.Substring(1, jsonString.Length - 2).Replace(',', '.'));
                        return new ContentItem<IPAddress>(jsonValue.ResultState, ip);
                    }
                    catch
                    {
                        return new ContentItem<IPAddress>(ContentState.ParsingError, IPAddress.None);
                    }
                }
                else
                {
                    return new ContentItem<IPAddress>(ContentState.ParsingError, IPAddress.None);
                }
            }
        }

        /// <summary>
        /// Gets the version from an URI
        /// </summary>
        /// <param name="url">URI</param>
        /// <param name="token">token</param>
        /// <returns>Version</returns>
        public async Task<ContentItem<Version>> GetVersionAsync(string url, CancellationToken token = default(CancellationToken))
        {
            // Uses the same bracketed form, so '[1,2,3,4]' becomes 1.2.3.4. Version.Parse needs
            // two to four parts, so '[7]' gives ParsingError with 0.0.0.0.
            ContentItem<string> jsonValue = await getJSONValueAsync(url, token: token);

            if (checkAbortCondition(jsonValue.ResultState))
            {
                return new ContentItem<Version>(jsonValue.ResultState, Version.Parse("0.0.0.0"));
            }
            else
            {
                string jsonString = jsonValue.Item;

                if (jsonString.StartsWith("[") && jsonString.EndsWith("]"))
                {
                    try
                    {
                        Version version = Version.Parse(jsonString.Substring(1, jsonString.Length - 2).Replace(',', '.'));
                        return new ContentItem<Version>(jsonValue.ResultState, version);
                    }
                    catch
                    {
                        return new ContentItem<Version>(ContentState.ParsingError, Version.Parse("0.0.0.0"));
                    }
                }
                else
                {
                    return new ContentItem<Version>(ContentState.ParsingError, Version.Parse("0.0.0.0"));
                }
            }
        }

        /// <summary>
        ///  Gets the enum value from an URI
        /// </summary>
        /// <typeparam name="T">Enum type</typeparam>
        /// <param name="url">URI</param>
        /// <param name="token">token</param>
        /// <returns>Enum</returns>
        public async Task<ContentItem<T>> GetEnumAsync<T>(string url, CancellationToken token = default(CancellationToken)) where T : Enum
        {
            ContentItem<string> jsonString = await getJSONValueAsync(url, token: token);

            if (checkAbortCondition(jsonString.ResultState))
            {
                // The fallback is the first entry from Enum.GetValues, which sorts members by
                // value, not by the order they are declared.
                return new ContentItem<T>(jsonString.ResultState, (T)Enum.GetValues(typeof(T)).GetValue(0));
            }
            else
            {
                string value = jsonString.Item;

                if (value.EndsWith(','))
                {
                    value = value.TrimEnd(',');
                }

                try
                {
                    // Enum.Parse accepts a member name or a number. A number that matches no
                    // declared member still parses and is returned as Valid.
                    T result = (T)Enum.Parse(typeof(T), value);
                    return new ContentItem<T>(jsonString.ResultState, result);
                }
                catch
                {
                    return new ContentItem<T>(ContentState.ParsingError, (T)Enum.GetValues(typeof(T)).GetValue(0));
                }
            }
        }

        /// <summary>
        ///  Gets the string value from an URI
        /// </summary>
        /// <param name="url">URI</param>
        /// <param name="token">token</param>
        /// <returns>String</returns>
        public async Task<ContentItem<string>> GetStringAsync(string url, CancellationToken token = default(CancellationToken))
        {
            ContentItem<string> jsonString = await getJSONValueAsync(url, token: token);

            if (checkAbortCondition(jsonString.ResultState))
            {
                return new ContentItem<string>(jsonString.ResultState, string.Empty);
            }
            else
            {
                // Strips double quotes only at both ends, so '"abc"' returns abc. Inner quotes
                // stay, and JSON escapes are not decoded.
                return new ContentItem<string>(jsonString.ResultState, jsonString.Item.Trim('"'));
            }
        }

        /// <summary>
        ///  Gets the int value from an URI
        /// </summary>
        /// <param name="url">URI</param>
        /// <param name="token">token</param>
        /// <returns>int</returns>
        public async Task<ContentItem<int>> GetIntAsync(string url, CancellationToken token = default(CancellationToken))
        {
            ContentItem<string> jsonString = await getJSONValueAsync(url, token: token);

            if (checkAbortCondition(jsonString.ResultState))
            {
                return new ContentItem<int>(jsonString.ResultState, 0);
            }
            else
            {
                string value = jsonString.Item;

                if (value.EndsWith(','))
                {
                    value = value.TrimEnd(',');
                }

                try
                {
                    // int.Parse uses the current culture and allows whitespace around the number,
                    // so ' 42' parses. '4.5' or a number out of range gives ParsingError with 0.
                    int result = int.Parse(value);
                    return new ContentItem<int>(jsonString.ResultState, result);
                }
                catch
                {
                    return new ContentItem<int>(ContentState.ParsingError, 0);
                }

            }
        }

        /// <summary> 
        ///  Gets the uint value from an URI
        /// </summary>
        /// <param name="url">URI</param>
        /// <param name="token">token</param>
        /// <returns>uint</returns>
        public async Task<ContentItem<uint>> GetUIntAsync(string url, CancellationToken token = default(CancellationToken))
        {
            ContentItem<string> jsonString = await getJSONValueAsync(url, token: token);

            if (checkAbortCondition(jsonString.ResultState))
            {
                return new ContentItem<uint>(jsonString.ResultState, 0);
            }
            else
            {
                string value = jsonString.Item;

                try
                {
                    // A negative number, or one above uint.MaxValue, fails uint.Parse and returns
                    // ParsingError with 0.
                    uint result = uint.Parse(value);
                    return new ContentItem<uint>(jsonString.ResultState, result);
                }
                catch
                {
                    return new ContentItem<uint>(ContentState.ParsingError, 0);
                }

            }
        }

        /// <summary>
        ///  Gets the double value from an URI
        /// </summary>
        /// <param name="url">URI</param>
        /// <param name="token">token</param>
        /// <returns>double</returns>
        public async Task<ContentItem<double>> GetDoubleAsync(string url, CancellationToken token = default(CancellationToken))
        {
            ContentItem<string> jsonString = await getJSONValueAsync(url, token: token);

            if (checkAbortCondition(jsonString.ResultState))
            {
                return new ContentItem<double>(jsonString.ResultState, 0);
            }
            else
            {
                string value = jsonString.Item;

                try
                {
                    // The invariant culture makes '1.5' read as 1.5 whatever the machine's locale.
                    // An exponent such as '1e3' is also accepted.
                    double result = double.Parse(value, CultureInfo.InvariantCulture);
                    return new ContentItem<double>(jsonString.ResultState, result);
                }
                catch
                {
                    return new ContentItem<double>(ContentState.ParsingError, 0);
                }

            }
        }

        /// <summary>
        ///  Gets the bool value from an URI
        /// </summary>
        /// <param name="url">URI</param>
        /// <param name="token">token</param>
        /// <returns>bool</returns>
        public async Task<ContentItem<bool>> GetBooleanAsync(string url, CancellationToken token = default(CancellationToken))
        {
            ContentItem<string> jsonString = await getJSONValueAsync(url, token: token);

            if (checkAbortCondition(jsonString.ResultState))
            {
                return new ContentItem<bool>(jsonString.ResultState, false);
            }
            else
            {
                string value = jsonString.Item;

                try
                {
                    // A single character must be exactly '0' or '1'; any other single character
                    // gives ParsingError. Longer text goes through bool.Parse after lowercasing,
                    // so 'True' and 'FALSE' work, while 'yes' or ' 1' throw and give ParsingError.
                    if (value.Length == 1)
                    {
                        if (value == "0")
                        {
                            return new ContentItem<bool>(jsonString.ResultState, false);
                        }
                        else if (value == "1")
                        {
                            return new ContentItem<bool>(jsonString.ResultState, true);
                        }
                        else
                        {
                            return new ContentItem<bool>(ContentState.ParsingError, false);
                        }
                    }
                    else
                    {
                        bool result = bool.Parse(value.ToLower());
                        return new ContentItem<bool>(jsonString.ResultState, result);
                    }

                }
                catch
                {
                    return new ContentItem<bool>(ContentState.ParsingError, false);
                    
                }

            }
        }

        /// <summary>
        /// Gets the JSON value from the server
        /// </summary>
        /// <param name="uri">URI</param>
        /// <param name="token">token</param>
        /// <returns>JSON value</returns>
        private async Task<ContentItem<string>> getJSONValueAsync(string uri, CancellationToken token)
        {
            // Every request waits 10 ms before it is sent.
            await Task.Delay(10);
            try
            {
                HttpResponseMessage response = await _client.GetAsync(uri, token);

                if (response.IsSuccessStatusCode)
                {
                    // Running the read through Task.Run lets the token cancel it before it starts.
                    string result = await Task.Run(response.Content.ReadAsStringAsync, token);

                    // The body is split on '\r' and '\n' and scanned from the last line upward, so
                    // if several lines hold a value key, the last one wins. A line matches when
                    // the text after its first double quote starts with 'value'; a line without a
                    // quote is tested whole. For '  "value": 42,' the part after the first colon
                    // is ' 42,', and removing the trailing comma leaves ' 42' with its leading
                    // space.
                    string[] jsonLines = result.Split(new char[] { '\r', '\n' });
                    for (int i = jsonLines.Length - 1; i >= 0; i--)
                    {
                        string jsonLine = jsonLines[i];
                        if (jsonLine.Substring(jsonLine.IndexOf('"') + 1).StartsWith("value"))
                        {
                            string jsonString = jsonLine.Substring(jsonLine.IndexOf(':') + 1);
                            if (jsonString.EndsWith(','))
                            {
                                jsonString = jsonString.TrimEnd(',');
                            }
                            return new ContentItem<string>(ContentState.Valid, jsonString);
                        }
                    }
                }

                // Reached both for a status code that is not a success and for a body with no
                // value line. Callers treat NotExisting as an abort.
                return new ContentItem<string>(ContentState.NotExisting, string.Empty);

            }
            catch (TaskCanceledException e)
            {
                MessageLogger.Log(string.Empty, $"Exception JSON parsing. Message: {e.Message}\r\nInner Exception: {e.InnerException}\r\nStack Trace: {e.StackTrace}", Logging.MessageType.Error);
                // HttpClient reports both caller cancellation and its own timeout as
                // TaskCanceledException, so the token decides which state is returned.
                if (token.IsCancellationRequested)
                {
                    return new ContentItem<string>(ContentState.Canceld, string.Empty);
                }
                else
                {
                    return new ContentItem<string>(ContentState.Timeout, string.Empty);
                }
            }
            catch (Exception e)
            {
                // Any other failure, including a call made before Init has created the client, is
                // logged and also reported as Timeout.
                MessageLogger.Log(string.Empty, $"Exception JSON parsing. Message: {e.Message}\r\nInner Exception: {e.InnerException}\r\nStack Trace: {e.StackTrace}", Logging.MessageType.Error);
                return new ContentItem<string>(ContentState.Timeout, string.Empty);
            }
        }

        private bool checkAbortCondition(ContentState state)
        {
            // ParsingError is not in this list. getJSONValueAsync only returns Valid, NotExisting,
            // Canceld or Timeout, so a false result means the fetched text is Valid.
            if (state == ContentState.Timeout || state == ContentState.Canceld || state == ContentState.NotExisting)
            {
                return true;
            }
            return false;
        }

        protected virtual void Dispose(bool disposing)
        {
            // Calls after the first do nothing. Pending requests are cancelled before the client
            // is disposed.
            if (!disposedValue)
            {
                if (disposing)
                {
                    _client?.CancelPendingRequests();
                    _client?.Dispose();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
    }
}
