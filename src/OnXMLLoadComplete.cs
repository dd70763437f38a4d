/*
 * Callback for a finished XML load, which receives a Neuron parameter and the XML text.
 */
using DeepThought;

public delegate void OnXMLLoadComplete(Neuron parameter, string xml);
