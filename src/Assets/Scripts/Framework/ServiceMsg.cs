/// <summary>
/// Callback type that takes an HttpResponse and returns nothing.
/// </summary>
public delegate void HttpCallback(HttpResponse resp);
