/*
 * A URL request with response and error text and progress, started with an encryption type.
 */
using System;

public interface IUrlRequest
{
    string Url { get; set; }
    string ResponseText { get; set; }
    string ErrorText { get; set; }
    float Progress { get; }

    void startRequest(string encryptionType);
}
