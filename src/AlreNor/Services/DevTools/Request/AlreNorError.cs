/*
 * An exception carrying an ERROR_STATUS, so rejection handlers can tell network failures from
 * server ones.
 */
using System;

namespace AlreNor.Services.DevTools.Request
{
    public class AlreNorError : Exception
    {
        public ERROR_STATUS Status { get; private set; }

        public AlreNorError(ERROR_STATUS status, string message) : base(message)
        {
            Status = status;
        }
    }
}
