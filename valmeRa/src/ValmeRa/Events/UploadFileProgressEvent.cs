/*
 * Prism pub/sub event whose payload pairs a string with a float value.
 */
using Prism.Events;

namespace valmeRa.Events
{
    public class UploadFileProgressEvent : PubSubEvent<(string, float)>
    {
    }
}
