// Downloads for the Alrano.Ui pages, called through IJSRuntime.
// The host loads it in App.razor: <script src="_content/Alrano.Ui/alrano.js"></script>
(() => {
    function save(fileName, blob) {
        const url = URL.createObjectURL(blob);
        const link = document.createElement("a");
        link.href = url;
        link.download = fileName ?? "";
        document.body.appendChild(link);
        link.click();
        link.remove();
        URL.revokeObjectURL(url);
    }

    /** Saves a file the server sent as base64 text. */
    window.downloadFile = (fileName, contentType, base64) => {
        const bytes = Uint8Array.from(atob(base64), c => c.charCodeAt(0));
        save(fileName, new Blob([bytes], { type: contentType }));
    };

    /** Saves a file the server streamed through a DotNetStreamReference. */
    window.downloadStream = async (fileName, contentType, streamReference) => {
        const buffer = await streamReference.arrayBuffer();
        save(fileName, new Blob([buffer], { type: contentType }));
    };
})();
