/*
 * Internal to its assembly; lists the GET, POST and DELETE methods.
 */
namespace Facebook {
    internal enum HttpRequestType {
        GET,
        POST,
        DELETE
    }
}
