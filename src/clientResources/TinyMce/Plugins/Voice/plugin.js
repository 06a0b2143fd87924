/*
 * SSML voice: the voiceplugin button asks for the name and wraps the selected text in
 * <voice name="...">.
 */
tinymce.PluginManager.add('voiceplugin', function (editor) {
    editor.ui.registry.addButton('voiceplugin', {
        text: 'voice',
        onAction: function () {
            editor.windowManager.open({
                title: 'voice',
                body: { type: 'panel', items: [{ type: 'input', name: 'value', label: 'name' }] },
                buttons: [{ type: 'cancel', text: 'Cancel' }, { type: 'submit', text: 'OK', primary: true }],
                onSubmit: function (dialog) {
                    editor.selection.setContent('<voice name="' + dialog.getData().value + '">' + editor.selection.getContent() + '</voice>');
                    dialog.close();
                }
            });
        }
    });
});
