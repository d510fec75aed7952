/*
 * Callback signature that receives a single JSONObject when invoked.
 */
using Facebook;

public delegate void FacebookRequestComplete(JSONObject jsonObject);
