/*
 * Node of a doubly linked chain holding only links to its neighbours.
 */
using UnityEngine;

public class PreloadRequest
{
    public PreloadRequest previousRequest;
    public PreloadRequest nextRequest;
}
