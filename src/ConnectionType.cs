/// <summary>
/// Names four HTTP request methods: GET, PUT, POST and HEAD.
/// </summary>
public enum ConnectionType
{
    GET,
    PUT,
    POST,
    HEAD
}
