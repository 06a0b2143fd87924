/*
 * SSML prosody: the prosodyplugin button asks for the rate and wraps the selected text in
 * <prosody rate="...">.
 */
tinymce.PluginManager.add('prosodyplugin', function (editor) {
    editor.ui.registry.addButton('prosodyplugin', {
        text: 'prosody',
        onAction: function () {
            editor.windowManager.open({
                title: 'prosody',
                body: { type: 'panel', items: [{ type: 'input', name: 'value', label: 'rate' }] },
                buttons: [{ type: 'cancel', text: 'Cancel' }, { type: 'submit', text: 'OK', primary: true }],
                onSubmit: function (dialog) {
                    editor.selection.setContent('<prosody rate="' + dialog.getData().value + '">' + editor.selection.getContent() + '</prosody>');
                    dialog.close();
                }
            });
        }
    });
});
