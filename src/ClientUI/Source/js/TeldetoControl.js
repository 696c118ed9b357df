// The client page's logic. The client app that hosts the page does two things for it:
// window.external.sendMessage(dataType, data) hands the module a message, and it calls
// receiveMessage(data) with the data of each message that the module sends.

// MessageType.TeldetoResponse: the only data type that the module's IncomingMessage acts on.
var teldetoResponseType = 0;

// Each button's label is the command: "Launch <AppName>" or "Stop <AppName>".
$(function () {
    $(".app-command").click(function () {
        window.external.sendMessage(teldetoResponseType, JSON.stringify({ MessageProperty: $(this).text() }));
    });
});

// AppStateSync carries IsRunning; TeldetoFileMessage carries a file to save.
function receiveMessage(data) {
    var message = JSON.parse(data);
    if ("IsRunning" in message) {
        $("#app-state").text(message.IsRunning ? "The app is running." : "The app is not running.");
    } else if ("FileName" in message) {
        saveAs(new Blob([message.FileContent], { type: "text/plain;charset=utf-8" }), message.FileName);
    }
}
