/*
 * Declares a loader with a private Amplitude id field and an init method.
 */
namespace Dordevel
{
    public class AnalyticsLoader
    {
        private string amplitudeId;

        public void InitAmplitude(string amplitudeId)
        {
        }
    }
}
