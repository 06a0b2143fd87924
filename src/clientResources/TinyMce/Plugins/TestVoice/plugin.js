/*
 * Test voice: the testvoiceplugin button reads the editor's text aloud with the browser's
 * speech synthesis.
 */
tinymce.PluginManager.add('testvoiceplugin', function (editor) {
    editor.ui.registry.addButton('testvoiceplugin', {
        text: 'test voice',
        onAction: function () {
            window.speechSynthesis.cancel();
            window.speechSynthesis.speak(new window.SpeechSynthesisUtterance(editor.getContent({ format: 'text' })));
        }
    });
});
