// Stand-in for the TrackMe server: keeps streams, takes a sender's coordinates and passes them to the
// viewers of the stream's page, on the npm package socket.io. Listens on 127.0.0.1 at the port in PORT.
const http = require('http');
const crypto = require('crypto');
const { Server } = require('socket.io');

const streams = new Map();

function stream(streamId) {
    if (!streams.has(streamId)) {
        streams.set(streamId, { secretKey: undefined, sender: null, viewers: new Set(), total: 0, coords: null });
    }
    return streams.get(streamId);
}

function updateClients(s) {
    s.sender?.emit('clients-update', { numClients: s.viewers.size, totalNumClients: s.total });
}

function page(streamId) {
    const id = JSON.stringify(streamId).replace(/</g, '\\u003c');
    return `<!DOCTYPE html>
<html><head><title>TrackMe</title></head><body>
<p id="position">Waiting for a position</p>
<script src="/socket.io/socket.io.js"></script>
<script>
const socket = io();
socket.on('connect', () => socket.emit('watch', { streamId: ${id} }));
socket.on('coordinates', data => {
    const c = data.coords;
    document.getElementById('position').textContent = c.latitude + ', ' + c.longitude + ' (' + c.accuracy + ' m)';
});
</script>
</body></html>`;
}

const server = http.createServer((req, res) => {
    const streamId = decodeURIComponent(new URL(req.url, 'http://localhost').pathname.slice(1));
    res.writeHead(streamId ? 200 : 404, { 'Content-Type': 'text/html' });
    res.end(streamId ? page(streamId) : 'No stream');
});

const io = new Server(server);
io.on('connection', socket => {
    let watching = null;

    socket.on('create', ({ secretKey }) => {
        const streamId = crypto.randomBytes(6).toString('hex');
        stream(streamId).secretKey = secretKey;
        socket.emit('stream-created', { streamId });
    });

    socket.on('take-control', ({ secretKey, streamId }) => {
        const s = stream(streamId);
        s.secretKey ??= secretKey;
        if (s.secretKey !== secretKey) { return; }
        s.sender = socket;
        updateClients(s);
    });

    socket.on('coordinates', ({ streamId, coords }) => {
        const s = streams.get(streamId);
        if (!s || s.sender !== socket) { return; }
        s.coords = coords;
        s.viewers.forEach(viewer => viewer.emit('coordinates', { streamId, coords }));
    });

    socket.on('watch', ({ streamId }) => {
        watching = stream(streamId);
        watching.viewers.add(socket);
        watching.total++;
        if (watching.coords) { socket.emit('coordinates', { streamId, coords: watching.coords }); }
        updateClients(watching);
    });

    socket.on('disconnect', () => {
        if (watching?.viewers.delete(socket)) { updateClients(watching); }
        streams.forEach(s => { if (s.sender === socket) { s.sender = null; } });
    });
});

server.listen(Number(process.env.PORT) || 3000, '127.0.0.1', () => console.log(`TrackMe server on http://127.0.0.1:${server.address().port}`));
